using UnityEngine;

/// <summary>
/// Tells the unscaled time, which runs on while the game is paused.
/// </summary>
public class TimeKeeper : MonoBehaviour
{
    public float CurrentTimeUnscaled
    {
        get { return Time.unscaledTime; }
    }

    public float TimeSinceUnscaled(float time)
    {
        return Time.unscaledTime - time;
    }
}
