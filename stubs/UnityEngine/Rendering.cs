// Stands in for Unity's renderers, materials, particles, animator and 2D colliders. Nothing is
// drawn or simulated: the values set, the triggers and the particles asked for are kept, so a run
// can read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
    }

    /// <summary>
    /// Its bounds are the world box of its transform around a unit cube.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Bounds bounds => Bounds.Around(transform, Vector3.one);
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public int particleCount;
        public bool isPlaying;

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule();

        public void Emit(int count) => particleCount += count;
        public void Play() => isPlaying = true;

        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct EmissionModule
        {
        }
    }

    /// <summary>
    /// Its bounds are the world box of its transform around a unit cube.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => Bounds.Around(transform, Vector3.one);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds => Bounds.Around(transform, new Vector3(size.x, size.y, 1));
    }
}
