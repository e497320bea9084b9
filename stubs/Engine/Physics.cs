// Stand-in for Unity's physics (colliders, rigidbodies, queries, layers), written for this project.
// Plain: queries test rays and spheres against the axis-aligned world bounds of enabled colliders
// on active objects; a Rigidbody only integrates its velocity (no gravity, no collisions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotation = 112, FreezeAll = 126
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
        /// <summary>
        /// Only the six names listed here are known, so a layer named in the project's own settings
        /// gives -1, unlike Unity, which knows every layer set up in the project.
        /// </summary>
        public static int NameToLayer(string layerName) { int i = Array.IndexOf(s_names, layerName); return string.IsNullOrEmpty(layerName) ? -1 : i; }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>The collider's local box (center, half size) before the transform.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 extents) { center = Vector3.zero; extents = Vector3.zero; }
        /// <summary>World axis-aligned bounds of the transformed local box.</summary>
        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 c, out Vector3 e);
                Transform t = transform;
                var b = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 e) { c = center; e = size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 e) { c = center; e = Vector3.one * radius; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        /// <summary>The axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction = 1;
        internal override void LocalBox(out Vector3 c, out Vector3 e)
        {
            c = center;
            e = Vector3.one * radius;
            e[direction] = Mathf.Max(radius, height * 0.5f);
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    /// <summary>Integrates its velocity (and the forces added) into the transform each frame.</summary>
    public class Rigidbody : Component, IFixedStep
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        Vector3 m_force;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void AddForce(Vector3 force) { m_force += force; }

        void IFixedStep.FixedStep(float dt)
        {
            Vector3 force = m_force;
            m_force = Vector3.zero;
            if (isKinematic) return;
            if (mass > 0) velocity += force / mass * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if (velocity != Vector3.zero) transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        static readonly Vector3 s_defaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity = s_defaultGravity;
        public static bool queriesHitTriggers = true;
        static Physics() { Host.AddReset(() => { gravity = s_defaultGravity; queriesHitTriggers = true; }); }

        const float Inf = float.PositiveInfinity;
        const int Def = DefaultRaycastLayers;
        const QueryTriggerInteraction Use = QueryTriggerInteraction.UseGlobal;

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == Use && queriesHitTriggers);
            foreach (Component c in Host.s_components.ToArray())
                if (c is Collider col && !col.m_destroyed && col.enabled && col.gameObject.activeInHierarchy
                    && (layerMask & (1 << col.gameObject.layer)) != 0 && (triggers || !col.isTrigger))
                    yield return col;
        }

        /// <summary>A ray (grown by radius for a sphere) against each collider's bounds; a collider
        /// holding the start is not hit, as in Unity.</summary>
        static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction;
            if (d == Vector3.zero) return hits.ToArray();
            foreach (Collider col in Colliders(layerMask, q))
            {
                Bounds b = col.bounds;
                b.extents += Vector3.one * radius;
                Vector3 lo = b.min, hi = b.max;
                float tNear = float.NegativeInfinity, tFar = Inf;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (d[i] == 0f) { miss = o[i] < lo[i] || o[i] > hi[i]; continue; }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tNear) { tNear = t1; axis = i; }
                    if (t2 < tFar) tFar = t2;
                    miss = tNear > tFar;
                }
                if (miss || tNear < 0f || tNear > maxDistance) continue;
                Vector3 n = Vector3.zero;
                n[axis] = d[axis] > 0 ? -1f : 1f;
                hits.Add(new RaycastHit { m_Collider = col, distance = tNear, normal = n, point = o + d * tNear - n * radius });
            }
            // Hits come back sorted nearest first here, while Unity's RaycastAll and SphereCastAll
            // give their hits in no set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool First(RaycastHit[] hits, out RaycastHit hit) { hit = hits.Length > 0 ? hits[0] : new RaycastHit(); return hits.Length > 0; }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = Def, QueryTriggerInteraction q = Use) { return First(Cast(new Ray(origin, direction), 0, maxDistance, layerMask, q), out hitInfo); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int layerMask = Def, QueryTriggerInteraction q = Use) { return Cast(ray, 0, maxDistance, layerMask, q); }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int layerMask = Def, QueryTriggerInteraction q = Use) { return Cast(ray, radius, maxDistance, layerMask, q).Length > 0; }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Inf, int layerMask = Def, QueryTriggerInteraction q = Use) { return Cast(ray, radius, maxDistance, layerMask, q); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = Use)
        {
            return Colliders(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }
    }
}
