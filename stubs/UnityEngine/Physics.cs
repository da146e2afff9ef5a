// Stand-in for the Unity engine (UnityEngine): plain physics - Rigidbody integration without
// gravity, axis-aligned collider bounds and trigger messages, run once per frame after FixedUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Intersects(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 force;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        internal void Integrate(float dt)
        {
            Vector3 f = force;
            force = Vector3.zero;
            // Gravity is never applied in this stub, whatever useGravity holds, unlike Unity,
            // which pulls every non-kinematic body that has useGravity set.
            if (isKinematic) return;
            Vector3 v = velocity + f / (mass > 0f ? mass : 1f) * dt;
            v *= Math.Max(0f, 1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            transform.position += v * dt;
            Vector3 w = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            angularVelocity = w;
            if (w.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest ancestor.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentRef)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if ((object)rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>
        /// Colliders other than BoxCollider get a zero-size box at the transform position in this
        /// stub, unlike Unity, where bounds enclose the collider's shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 sz = Vector3.Scale(size, s);
                // Rotation is ignored here, so a turned box keeps an axis-aligned box of its
                // scaled size, unlike Unity, whose world bounds enclose the rotated box.
                return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
            }
        }
    }

    public static class Physics
    {
        static readonly Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

        internal static void Step(float dt)
        {
            List<GameObject> scene = Player.SceneObjects();
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in scene)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Rigidbody) ((Rigidbody)c).Integrate(dt);
                    else if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }
            ParticleSystem.Step(scene, dt);
            Triggers(colliders);
        }

        static void Triggers(List<Collider> colliders)
        {
            int n = colliders.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Bounds[] bounds = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                bounds[i] = colliders[i].bounds;
            }
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Pairs where neither collider is a trigger are skipped and no OnCollision
                    // messages are ever sent in this stub, unlike Unity, which reports contacts
                    // between solid colliders when one has a Rigidbody.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if ((object)bodies[i] == null && (object)bodies[j] == null) continue;
                    if ((object)bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    long key = Math.Min(a.instanceId, b.instanceId) * 0x100000000L + Math.Max(a.instanceId, b.instanceId);
                    now.Add(key);
                    bool entering = !touching.ContainsKey(key);
                    touching[key] = new Collider[] { a, b };
                    if (entering) Send(a, b, "OnTriggerEnter");
                    Send(a, b, "OnTriggerStay");
                }
            }
            foreach (long key in new List<long>(touching.Keys))
            {
                if (now.Contains(key)) continue;
                Collider a = touching[key][0], b = touching[key][1];
                touching.Remove(key);
                if (Usable(a) && Usable(b)) Send(a, b, "OnTriggerExit");
            }
        }

        static bool Usable(Collider c) => !c.destroyed && c.enabled && !c.gameObject.destroyed && c.gameObject.activeInHierarchy;

        static void Send(Collider a, Collider b, string message)
        {
            Player.SendMessageTo(a.gameObject, message, b);
            Player.SendMessageTo(b.gameObject, message, a);
        }

        internal static void Clear()
        {
            touching.Clear();
        }
    }
}
