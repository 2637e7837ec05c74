// Stand-in for UnityEngine's Bounds (Unity engine): a plain axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 lo;
        private Vector3 hi;

        public Bounds(Vector3 center, Vector3 size)
        {
            lo = center - size * 0.5f;
            hi = center + size * 0.5f;
        }

        public Vector3 center => (lo + hi) * 0.5f;
        public Vector3 min => lo;
        public Vector3 max => hi;

        /// <summary>True when the point is inside or on the box.</summary>
        public bool Contains(Vector3 point)
        {
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>Grows the box to take in the point.</summary>
        public void Encapsulate(Vector3 point)
        {
            lo = new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z));
            hi = new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z));
        }
    }
}
