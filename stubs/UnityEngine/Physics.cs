// Stand-in for Unity's physics: Rigidbody2D and BoxCollider2D boxes under gravity with trigger enter/exit, Physics2D.OverlapArea, and a spinning 3D Rigidbody.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f, mass = 1f;
        public bool simulated = true;
        Vector2 force;
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else if (simulated) force += f;
        }
        internal void Step(float dt)
        {
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public abstract partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal abstract Vector2 Size { get; }
        public Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody2D>(); if (r != null) return r; } return null; }
        }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && (attachedRigidbody == null || attachedRigidbody.simulated);
        internal (Vector2 min, Vector2 max) Box
        {
            get
            {
                var s = transform.lossyScale; var c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
                var h = new Vector2(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y)) / 2f;
                return (c - h, c + h);
            }
        }
        internal bool Overlaps(Vector2 min, Vector2 max) { var b = Box; return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y; }
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public static partial class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static void Reset() => touching.Clear();

        static IEnumerable<Collider2D> Colliders => Engine.components.OfType<Collider2D>().Where(c => c.Live);

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = -1)
        {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Colliders.FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(min, max));
        }

        internal static void Simulate(float dt)
        {
            foreach (var rb in Engine.components.OfType<Rigidbody2D>().ToList())
                if (rb.simulated && !rb.destroyed && rb.gameObject.activeInHierarchy) rb.Step(dt);
            var cols = Colliders.ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Pairs with no trigger are skipped, so solid colliders never stop each other
                    // or receive collision messages here. Unity resolves such contacts and sends
                    // OnCollisionEnter2D.
                    if (!(a.isTrigger || b.isTrigger)) continue;
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    var box = b.Box;
                    if (a.Overlaps(box.min, box.max)) now.Add((a, b));
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Send(p, "OnTriggerEnter2D");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) Send(p, "OnTriggerExit2D");
            touching = now;
        }

        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            Tell(p.a, p.b, message);
            Tell(p.b, p.a, message);
        }

        static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (var c in self.gameObject.components.ToList())
                if (c.awoken && !c.destroyed) Engine.Call(c, message, other);
        }
    }

    public partial class Rigidbody : Component
    {
        public Vector3 angularVelocity, velocity;
        public float maxAngularVelocity = 7f;
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var dt = mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? 1f : Time.fixedDeltaTime;
            // Torque is added straight to angular velocity. There is no mass or inertia and no
            // turn into local space, both of which Unity applies.
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque * dt, maxAngularVelocity);
        }
        internal static void Simulate(float dt)
        {
            // Only damps angular velocity, so the transform is never turned and velocity never
            // moves the body, unlike Unity, which integrates both.
            foreach (var rb in Engine.components.OfType<Rigidbody>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToList())
                rb.angularVelocity = rb.angularVelocity * (1f - 0.05f * dt);
        }
    }
}
