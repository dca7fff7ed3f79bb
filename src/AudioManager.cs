using UnityEngine;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// Plays the game's sounds through FMOD.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Makes the loop's instance without starting it, attached to the transform when one is given.
    /// </summary>
    public EventInstance CreateLoop(string eventPath, Transform transform)
    {
        EventInstance instance = RuntimeManager.CreateInstance(eventPath);
        if (transform != null)
        {
            RuntimeManager.AttachInstanceToGameObject(instance, transform);
        }
        return instance;
    }

    public void SetEventInstanceParameter(EventInstance instance, string name, float value)
    {
        instance.setParameterByName(name, value);
    }

    public void PlayOneShot(string eventPath)
    {
        RuntimeManager.PlayOneShot(eventPath);
    }

    public void StopLooping(EventInstance instance, bool allowFadeOut)
    {
        instance.stop(allowFadeOut ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE);
        instance.release();
    }
}
