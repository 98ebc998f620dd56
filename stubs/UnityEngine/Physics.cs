// A plain stand-in for the Unity engine: 2D bodies, axis-aligned colliders centred on their objects, layers and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        internal Vector2? target;

        public Vector2 position => transform.position;

        public void MovePosition(Vector2 position) => target = position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 half => Vector2.zero;
        internal virtual float round => 0;
        internal bool solid => enabled && !isTrigger;

        // Whether a shape (a box of this half size, rounded by this radius) at this point overlaps the collider.
        internal bool Overlaps(Vector2 at, Vector2 otherHalf, float otherRound)
        {
            Vector2 d = at - (Vector2)transform.position;
            float ex = MathF.Abs(d.x) - half.x - otherHalf.x, ey = MathF.Abs(d.y) - half.y - otherHalf.y, r = round + otherRound;
            return r > 0 ? new Vector2(MathF.Max(ex, 0), MathF.Max(ey, 0)).magnitude < r : ex < 0 && ey < 0;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 half => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float round => radius;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        /// <summary>
        /// An unknown name is added as a new layer here, whereas Unity returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
                names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> OnLayers(int layerMask) =>
            Engine.Components<Collider2D>().Where(c => c.enabled && (layerMask >> c.gameObject.layer & 1) == 1);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var colliders = OnLayers(layerMask).ToList();
            Vector2 step = direction.normalized;
            for (float s = 0; s <= distance; s += 0.01f)
            {
                Vector2 point = origin + step * s;
                Collider2D hit = colliders.FirstOrDefault(c => c.Overlaps(point, Vector2.zero, 0));
                if (hit != null)
                    return new RaycastHit2D { collider = hit, point = point };
            }
            return default;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OnLayers(layerMask).FirstOrDefault(c => c.Overlaps(point, Vector2.zero, radius));

        // Moves the bodies, held back by solid colliders without a body, then sends the triggers' enter messages.
        internal static void Simulate()
        {
            var colliders = Engine.Components<Collider2D>();
            var walls = colliders.Where(c => c.solid && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Engine.Components<Rigidbody2D>())
            {
                Vector2 to = body.target ?? body.position + body.linearVelocity * Time.fixedDeltaTime;
                body.target = null;
                // A move that would overlap a wall is dropped whole, with no sliding, and bodies
                // never block one another, unlike Unity's contact solving.
                bool blocked = body.gameObject.components.OfType<Collider2D>().Any(own => own.solid && walls.Any(c => c.Overlaps(to, own.half, own.round)));
                if (!blocked)
                    body.transform.position = new Vector3(to.x, to.y, body.transform.position.z);
            }
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unlike Unity, a pair needs no Rigidbody2D to trigger, and only
                    // OnTriggerEnter2D is sent, never Stay or Exit.
                    if (!Live(a) || !Live(b) || a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)
                        || !a.Overlaps(b.transform.position, b.half, b.round))
                        continue;
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        a.gameObject.Send("OnTriggerEnter2D", b);
                        b.gameObject.Send("OnTriggerEnter2D", a);
                    }
                }
            contacts = touching;
        }

        static bool Live(Collider2D c) => c.enabled && c.gameObject.activeInHierarchy;
    }
}
