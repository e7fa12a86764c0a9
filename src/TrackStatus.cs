/// <summary>
/// Tracking state: off, working, recovering or initialising.
/// </summary>
public enum TrackStatus
{
    Off,
    Ok,
    Recovering,
    Init,
}
