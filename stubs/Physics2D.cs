// Stand-in for the Unity engine's 2D physics, the least that lets balls fly: dynamic bodies move by
// their velocity in small substeps, meet the colliders of objects that have no Rigidbody2D as
// boxes, bounce off solid ones and tell both sides of each new contact once. No gravity; bodies do
// not meet bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public bool isKinematic;

        /// <summary>As Unity's force mode: velocity gains force / mass over one fixed step.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { Vector3 s = transform.localScale; return new Vector2(size.x * System.MathF.Abs(s.x), size.y * System.MathF.Abs(s.y)) * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize { get { Vector3 s = transform.localScale; float r = radius * System.MathF.Max(System.MathF.Abs(s.x), System.MathF.Abs(s.y)); return new Vector2(r, r); } }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    internal static class Physics2D
    {
        const float MaxStep = 0.05f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float deltaTime)
        {
            var bodies = new List<Rigidbody2D>();
            var others = new List<Collider2D>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                var body = go.GetComponent<Rigidbody2D>();
                if (body != null) bodies.Add(body);
                else foreach (Component c in go.components) if (c is Collider2D col) others.Add(col);
            }
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in bodies)
            {
                var own = body.GetComponent<Collider2D>();
                Vector2 move = body.isKinematic ? Vector2.zero : body.velocity * deltaTime;
                int steps = System.Math.Max(1, (int)System.MathF.Ceiling(move.magnitude / MaxStep));
                for (int s = 0; s < steps; s++)
                {
                    body.transform.position += (Vector3)(body.velocity * (body.isKinematic ? 0 : deltaTime / steps));
                    foreach (Collider2D other in others)
                    {
                        if (!Live(own) || !Live(other) || !Touch(body, own, other)) continue;
                        if (touching.Add((own, other)) && !contacts.Contains((own, other))) Tell(own, other);
                    }
                }
            }
            contacts = touching;
        }

        static bool Live(Collider2D c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>Whether the two boxes overlap or touch; a dynamic body that sinks into a solid
        /// one is pushed out along the shallower axis, and its velocity on that axis turned away.</summary>
        static bool Touch(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            Vector3 a = own.transform.position, b = other.transform.position;
            Vector2 ha = own.HalfSize, hb = other.HalfSize;
            float dx = ha.x + hb.x - System.MathF.Abs(a.x - b.x), dy = ha.y + hb.y - System.MathF.Abs(a.y - b.y);
            if (dx < 0 || dy < 0) return false;
            if (body.isKinematic || own.isTrigger || other.isTrigger || dx == 0 || dy == 0) return true;
            if (dx < dy)
            {
                float away = a.x < b.x ? -1 : 1;
                body.transform.position += new Vector3(away * dx, 0);
                if (body.velocity.x * away < 0) body.velocity.x = -body.velocity.x;
            }
            else
            {
                float away = a.y < b.y ? -1 : 1;
                body.transform.position += new Vector3(0, away * dy);
                if (body.velocity.y * away < 0) body.velocity.y = -body.velocity.y;
            }
            return true;
        }

        static void Tell(Collider2D own, Collider2D other)
        {
            if (own.isTrigger || other.isTrigger)
            {
                Engine.Send(own.gameObject, "OnTriggerEnter2D", other);
                Engine.Send(other.gameObject, "OnTriggerEnter2D", own);
            }
            else
            {
                Engine.Send(own.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                Engine.Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = own.gameObject });
            }
        }
    }
}
