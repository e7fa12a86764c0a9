/*
 * Button subclass that hooks its own playSound method to onClick in Awake and exposes a scale
 * vector and a toggle in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyButton : Button
{
    public Vector3 ScaleUp = new Vector3(1.2f, 1.2f, 1.2f);

    public bool enableScale = true;

    private void Awake()
    {
        onClick.AddListener(delegate { this.playSound(); });
    }

    private void playSound()
    {
    }
}
