// A stand-in for the Unity engine: 2D physics of circles (PolygonCollider2D through its farthest
// point) against each other and against static boxes (BoxCollider2D), with OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public bool simulated = true;
        internal Vector2 force;
        internal float torque;

        public float rotation
        {
            get => transform.rotation.zAngle;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        public void AddForce(Vector2 force) => this.force += force;
        public void AddTorque(float torque) => this.torque += torque;
    }

    public class Collider2D : Behaviour { }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { };
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Vector2 relativeVelocity { get; }
    }

    static class Physics2D
    {
        const float gravity = -9.81f, touch = 0.01f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        class Body
        {
            public Collider2D collider;
            public Rigidbody2D rigidbody;
            public Vector2 position, half;
            public float radius;
        }

        internal static void Step(float dt)
        {
            var bodies = new List<Body>();
            foreach (PolygonCollider2D circle in Object.FindObjectsByType<PolygonCollider2D>(FindObjectsSortMode.None))
            {
                Rigidbody2D rigidbody = circle.GetComponent<Rigidbody2D>();
                if (rigidbody == null || !rigidbody.simulated)
                    continue;
                // Gravity here is a fixed (0, -9.81) with no per-body scale, while Unity reads the
                // settable Physics2D.gravity and each body's gravityScale.
                rigidbody.velocity += (new Vector2(0, gravity) + rigidbody.force / rigidbody.mass) * dt;
                // Torque is divided by mass rather than by the body's rotational inertia as in
                // Unity, so spin depends on mass alone, not on shape or size.
                rigidbody.angularVelocity += rigidbody.torque / rigidbody.mass * Mathf.Rad2Deg * dt;
                rigidbody.force = default;
                rigidbody.torque = 0;
                rigidbody.transform.position += (Vector3)(rigidbody.velocity * dt);
                rigidbody.rotation += rigidbody.angularVelocity * dt;
                // Each polygon collides as a circle reaching its farthest point and scaled by the
                // x scale only, or radius 0.5 when it has no points, while Unity uses the polygon
                // itself.
                float farthest = circle.points.Select(p => p.magnitude).DefaultIfEmpty(0.5f).Max();
                bodies.Add(new Body { collider = circle, rigidbody = rigidbody, position = circle.transform.position, radius = farthest * circle.transform.lossyScale.x });
            }
            // Boxes are static, axis-aligned and never moved, whatever their rotation or any
            // Rigidbody2D on them, unlike Unity, which turns and simulates them.
            var boxes = Object.FindObjectsByType<BoxCollider2D>(FindObjectsSortMode.None).Select(box => new Body
            {
                collider = box,
                position = box.transform.position,
                half = Vector3.Scale(box.size, box.transform.lossyScale) / 2,
            }).ToList();

            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Body, Body, Vector2)>();
            for (int pass = 0; pass < 4; pass++)
            {
                for (int i = 0; i < bodies.Count; i++)
                {
                    foreach (Body other in bodies.Skip(i + 1).Concat(boxes))
                        Contact(bodies[i], other, now, entered);
                }
            }
            foreach (Body body in bodies)
                body.rigidbody.transform.position = new Vector3(body.position.x, body.position.y, body.rigidbody.transform.position.z);
            touching = now;

            foreach ((Body a, Body b, Vector2 relativeVelocity) in entered)
            {
                foreach (MonoBehaviour script in a.collider.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Host.Send(script, "OnCollisionEnter2D", new Collision2D(b.collider, a.collider, relativeVelocity));
                foreach (MonoBehaviour script in b.collider.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Host.Send(script, "OnCollisionEnter2D", new Collision2D(a.collider, b.collider, -relativeVelocity));
            }
        }

        static void Contact(Body a, Body b, HashSet<(Collider2D, Collider2D)> now, List<(Body, Body, Vector2)> entered)
        {
            Vector2 closest = b.rigidbody != null ? b.position : new Vector2(
                Math.Clamp(a.position.x, b.position.x - b.half.x, b.position.x + b.half.x),
                Math.Clamp(a.position.y, b.position.y - b.half.y, b.position.y + b.half.y));
            Vector2 offset = a.position - closest;
            float distance = offset.magnitude, depth = a.radius + (b.rigidbody != null ? b.radius : 0) - distance;
            if (depth < -touch)
                return;
            Vector2 normal = distance > 1e-5f ? offset / distance : Vector2.up;
            Vector2 relative = a.rigidbody.velocity - (b.rigidbody != null ? b.rigidbody.velocity : default);
            if (now.Add((a.collider, b.collider)) && !touching.Contains((a.collider, b.collider)))
                entered.Add((a, b, relative));
            if (depth <= 0)
                return;

            float share = b.rigidbody == null ? 1 : b.rigidbody.mass / (a.rigidbody.mass + b.rigidbody.mass);
            a.position += normal * (depth * share);
            float closing = Vector2.Dot(relative, normal);
            if (closing < 0)
                a.rigidbody.velocity -= normal * (closing * share);
            if (b.rigidbody != null)
            {
                b.position -= normal * (depth * (1 - share));
                if (closing < 0)
                    b.rigidbody.velocity += normal * (closing * (1 - share));
            }
        }
    }
}
