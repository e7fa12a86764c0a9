/// <summary>
/// Effect choices that can be selected for a face, glasses or tiger.
/// </summary>
public enum FaceEffect
{
    Glasses,
    Tiger,
}
