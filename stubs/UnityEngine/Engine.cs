// Stands in for the Unity engine's player loop: it keeps the one scene, calls the behaviours'
// lifecycle methods by name, runs frames, coroutines and destruction. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Object> dying = new List<Object>();
        static double clock, fixedTime;

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
        }

        /// <summary>
        /// Destroys the whole scene and starts the clock again, so each run begins empty.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            dying.Clear();
            clock = fixedTime = 0;
            Time.time = Time.unscaledTime = 0;
            Time.frameCount = 0;
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += deltaTime)
            {
                RunFrame(deltaTime);
            }
        }

        /// <summary>
        /// One frame: Start for new behaviours, FixedUpdate for each whole fixed step, Update, then
        /// the coroutines; destroyed objects are gone at its end.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            Time.time = Time.unscaledTime = (float)clock;
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            while (fixedTime + Time.fixedDeltaTime <= clock + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Running().ForEach(b => Call(b, "FixedUpdate"));
            }
            Running().ForEach(b => Call(b, "Update"));
            // Each yield waits exactly one frame whatever value is yielded; Unity honours yield
            // instructions such as waiting for seconds.
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (c.frame < Time.frameCount && coroutines.Contains(c) && !c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                }
            }
            foreach (Object o in dying)
            {
                o.destroyed = true;
                if (o is GameObject go)
                {
                    foreach (Component c in go.transform.GetComponentsInChildren<Component>())
                    {
                        c.destroyed = c.gameObject.destroyed = true;
                    }
                    go.transform.SetParent(null, false);
                    objects.RemoveAll(x => x.destroyed);
                }
                else
                {
                    ((Component)o).gameObject.components.Remove((Component)o);
                }
            }
            dying.Clear();
        }

        static List<MonoBehaviour> Running()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
        }

        static void Call(MonoBehaviour b, string method)
        {
            // The lifecycle methods may be private to any class on the way up.
            for (System.Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled)
            {
                Call(b, "OnEnable");
            }
        }

        /// <summary>
        /// Wakes or disables the behaviours of an object and of its active children.
        /// </summary>
        internal static void Activate(GameObject o, bool on)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
            {
                if (on)
                {
                    Wake(b);
                }
                else if (b.enabled)
                {
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in o.transform.children.ToList().Where(c => c.gameObject.activeSelf))
            {
                Activate(child.gameObject, on);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add(new Coroutine { owner = owner, routine = routine, frame = Time.frameCount });
            }
        }

        internal static void Destroy(Object obj)
        {
            // OnDisable and OnDestroy run at once, inside the Destroy call; Unity calls them when
            // the object is actually destroyed after the current update.
            IEnumerable<MonoBehaviour> behaviours = obj is GameObject go ? go.transform.GetComponentsInChildren<MonoBehaviour>() : new[] { obj as MonoBehaviour };
            foreach (MonoBehaviour b in behaviours.Where(b => b != null && b.awoken).ToList())
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                }
                Call(b, "OnDestroy");
            }
            dying.Add(obj);
        }
    }
}
