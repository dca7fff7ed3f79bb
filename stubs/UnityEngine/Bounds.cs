// Stands in for Unity's Bounds: an axis-aligned box, done for real.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        /// <summary>
        /// Unlike Unity, where extents, min and max can also be set, these are read-only here and
        /// follow only from center and size.
        /// </summary>
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z));
            hi = new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z));
            center = (lo + hi) * 0.5f;
            size = hi - lo;
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        /// <summary>
        /// The world box of a transform around a local box of the given size centred on it.
        /// </summary>
        internal static Bounds Around(Transform transform, Vector3 localSize)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Bounds b = new Bounds(m.MultiplyPoint3x4(Vector3.zero), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3(corner.x * localSize.x, corner.y * localSize.y, corner.z * localSize.z)));
            }
            return b;
        }

        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }
}
