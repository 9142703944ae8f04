// Engine stand-in: Unity's physics, kept plain: box and sphere colliders as world boxes, raycasts,
// a character controller that moves without being blocked, and trigger enter/exit. Nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider => m_Collider;
        public Vector3 point { get; set; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; another name gets a user layer (8 and up) the first time it is asked for.
        static readonly List<string> s_Names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = s_Names.IndexOf(layerName);
            if (index >= 0) return index;
            if (s_Names.Count >= 32) return -1;
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody => gameObject == null ? null : GetComponentInParent<Rigidbody>();

        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        internal virtual Bounds WorldBounds()
        {
            Bounds local = LocalBounds();
            Transform t = transform;
            Vector3 center = t.TransformPoint(local.center);
            Vector3 e = Vector3.Scale(local.extents, t.lossyScale);
            e = new Vector3(Mathf.Abs(e.x), Mathf.Abs(e.y), Mathf.Abs(e.z));
            Quaternion r = t.rotation;
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            Vector3 extents = new Vector3(
                Mathf.Abs(ax.x) * e.x + Mathf.Abs(ay.x) * e.y + Mathf.Abs(az.x) * e.z,
                Mathf.Abs(ax.y) * e.x + Mathf.Abs(ay.y) * e.y + Mathf.Abs(az.y) * e.z,
                Mathf.Abs(ax.z) * e.x + Mathf.Abs(ay.z) * e.y + Mathf.Abs(az.z) * e.z);
            return new Bounds(center, extents * 2f);
        }

        // Like Unity, a ray starting inside the collider does not hit it.
        internal virtual bool IntersectRay(Ray ray, out float distance)
        {
            Bounds b = WorldBounds();
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance))
            {
                distance = 0f;
                return false;
            }
            return true;
        }

        internal bool Live => this && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        internal override Bounds WorldBounds() => new Bounds(transform.TransformPoint(center), Vector3.one * (WorldRadius() * 2f));

        internal override bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius();
            Vector3 oc = ray.origin - c;
            float cq = Vector3.Dot(oc, oc) - r * r;
            if (cq <= 0f) return false;
            float bq = Vector3.Dot(oc, ray.direction);
            float disc = bq * bq - cq;
            if (bq > 0f || disc < 0f) return false;
            distance = -bq - Mathf.Sqrt(disc);
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        // Velocity changes as Unity would give them over one physics step; nothing moves the body here.
        static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += Change(force, mode, mass);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode, mass);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
    }

    // Nothing is simulated, so no collision is ever reported.
    public class Collision
    {
        public Collider collider { get; }
    }

    public class ControllerColliderHit
    {
        internal Collider m_Collider;

        public Collider collider => m_Collider;
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Below = 4,
    }

    // Moves without being blocked; every collider it touches after a move is reported to its object
    // with OnControllerColliderHit, as Unity does while the controller is in contact.
    public class CharacterController : Collider
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; } = Vector3.zero;
        public bool isGrounded => true;

        internal override Bounds LocalBounds() =>
            new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));

        // speed is per second; its height part is ignored (gravity keeps the controller on the ground).
        public bool SimpleMove(Vector3 speed)
        {
            Vector3 planar = new Vector3(speed.x, 0f, speed.z);
            Move(planar * Time.deltaTime);
            return isGrounded;
        }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            if (!Live) return CollisionFlags.Below;

            Bounds mine = WorldBounds();
            foreach (Collider other in Physics.LiveColliders())
            {
                if (other == this || other.isTrigger || !mine.Intersects(other.WorldBounds())) continue;
                if (other.transform.IsChildOf(transform)) continue;
                var hit = new ControllerColliderHit
                {
                    m_Collider = other,
                };
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
                if (!Live) break;
            }
            return CollisionFlags.Below;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Enabled colliders on active objects.
        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in EngineHost.Live<Collider>())
            {
                if (c.Live) list.Add(c);
            }
            return list;
        }

        internal static RaycastHit MakeHit(Collider c, Ray ray, float distance)
        {
            return new RaycastHit { m_Collider = c, point = ray.GetPoint(distance) };
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        // The nearest hit among enabled colliders on active objects in the layer mask (triggers included, as by default in Unity).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Collider nearest = null;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float distance;
                if (c.IntersectRay(ray, out distance) && distance <= best)
                {
                    if (nearest != null && distance == best) continue;
                    nearest = c;
                    best = distance;
                }
            }
            if (nearest == null) return false;
            hitInfo = MakeHit(nearest, ray, best);
            return true;
        }

        // Trigger pairs that overlapped at the last step.
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        // A pair gives trigger messages when one of the two is a trigger; colliders of one object or of one
        // Rigidbody never trigger each other.
        static bool CanTrigger(Collider a, Collider b)
        {
            if (!a.isTrigger && !b.isTrigger) return false;
            if (a.gameObject == b.gameObject) return false;
            Rigidbody ra = a.attachedRigidbody;
            return ra == null || ra != b.attachedRigidbody;
        }

        // Called by the frame loop each frame: OnTriggerEnter/OnTriggerExit(Collider) to both sides of each
        // pair that started or stopped overlapping (world boxes). A pair whose collider died or was
        // disabled is dropped without a message.
        internal static void Step()
        {
            List<Collider> live = LiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            var bounds = new Bounds[live.Count];
            for (int i = 0; i < live.Count; i++) bounds[i] = live[i].WorldBounds();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (!CanTrigger(live[i], live[j]) || !bounds[i].Intersects(bounds[j])) continue;
                    Collider a = live[i], b = live[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now.Add((a, b));
                }
            }

            var entered = new List<(Collider, Collider)>();
            foreach (var pair in now) if (!s_Touching.Contains(pair)) entered.Add(pair);
            var exited = new List<(Collider, Collider)>();
            foreach (var pair in s_Touching)
            {
                if (now.Contains(pair)) continue;
                if (pair.Item1.Live && pair.Item2.Live) exited.Add(pair);
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);

            foreach (var pair in entered) SendPair("OnTriggerEnter", pair.Item1, pair.Item2);
            foreach (var pair in exited) SendPair("OnTriggerExit", pair.Item1, pair.Item2);
        }

        static void SendPair(string message, Collider a, Collider b)
        {
            Send(message, a, b);
            Send(message, b, a);
        }

        // To the collider's object, and to its Rigidbody's object when that is another one.
        static void Send(string message, Collider to, Collider other)
        {
            if (!to) return;
            to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = to.attachedRigidbody;
            if (body && body.gameObject != to.gameObject)
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
