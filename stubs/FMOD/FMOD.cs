// Stands in for the FMOD audio engine: no sound is played; it keeps the events it was told to
// make, start, stop and set, and the one-shots, so a run can read them. As FMOD answers calls on
// an invalid or released instance with an error code, they do nothing here.
using System.Collections.Generic;
using FMOD.Studio;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        public Event state;

        public class Event
        {
            public string path;
            public bool playing, released;
            public STOP_MODE? stopMode;
            public UnityEngine.Transform attachedTo;
            public Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        public bool isValid() => state != null && !state.released;

        public void start()
        {
            if (isValid())
            {
                state.playing = true;
            }
        }

        public void stop(STOP_MODE mode)
        {
            if (isValid())
            {
                state.playing = false;
                state.stopMode = mode;
            }
        }

        public void release()
        {
            if (isValid())
            {
                state.released = true;
            }
        }

        public void setParameterByName(string name, float value)
        {
            if (isValid())
            {
                state.parameters[name] = value;
            }
        }
    }
}

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static List<EventInstance> instances = new List<EventInstance>();
        public static List<string> oneShots = new List<string>();

        public static EventInstance CreateInstance(string path)
        {
            EventInstance instance = new EventInstance { state = new EventInstance.Event { path = path } };
            instances.Add(instance);
            return instance;
        }

        public static void PlayOneShot(string path) => oneShots.Add(path);

        public static void AttachInstanceToGameObject(EventInstance instance, UnityEngine.Transform transform)
        {
            if (instance.isValid())
            {
                instance.state.attachedTo = transform;
            }
        }
    }
}
