// Stand-in for Unity's 2D physics: plain boxes, gravity and motion, static solids, trigger messages,
// circle and ray queries. Only what the scripts rely on; not Unity's or any physics engine's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Moves bodies and reports trigger contacts once per Step, treating each collider as an
    /// axis-aligned world box built from its offset, its size and the object's scale. Step sends
    /// trigger enter, stay and exit messages from the pairs that overlap before the move. It then
    /// applies gravity and forces to each simulated body and pushes the body out of solid colliders
    /// that have no body. OverlapCircle and Raycast query the same boxes, filtered by layer mask.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool simulated = true;
        Vector2 force;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += f / mass;
            else
                force += f;
        }

        internal void Move(float dt)
        {
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb)
                        return rb;
                return null;
            }
        }

        // The box in the world: size and offset scaled by the object's scale.
        internal (Vector2 min, Vector2 max) Box()
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = (Vector2)transform.position + offset * new Vector2(s.x, s.y);
            var half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            return (c - half, c + half);
        }

        // Takes part when enabled on an active object, its body (if any) simulated.
        internal bool Taking => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isPrefab && (attachedRigidbody is not Rigidbody2D rb || rb.simulated);
    }

    public class BoxCollider2D : Collider2D { }

    // Treated as its bounding box.
    public class CapsuleCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        static List<Collider2D> Colliders() =>
            Engine.Live().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Taking).ToList();

        static bool Meet(Collider2D a, Collider2D b) => !ignored[a.gameObject.layer, b.gameObject.layer];

        static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        // Trigger pairs as they stand before the move (as a step finds its contacts), then gravity
        // and motion, then bodies pushed out of static solids.
        internal static void Step()
        {
            List<Collider2D> all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Meet(a, b) && Overlap(a.Box(), b.Box()))
                        now.Add((a, b));
                }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!touching.Contains((a, b)))
                    Tell(a, b, "OnTriggerEnter2D");
                Tell(a, b, "OnTriggerStay2D");
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)))
                Tell(a, b, "OnTriggerExit2D");
            touching = now;

            List<Rigidbody2D> bodies = Engine.Live().Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null && r.simulated).ToList();
            List<Collider2D> solids = all.Where(c => c.Taking && !c.isTrigger && c.attachedRigidbody == null).ToList();
            // Unlike Unity, a body is pushed only out of colliders without a body, never out of
            // another body, and no OnCollision messages are sent.
            foreach (Rigidbody2D body in bodies)
            {
                body.Move(Time.deltaTime);
                foreach (Collider2D own in body.gameObject.GetComponents<Collider2D>().Where(c => !c.isTrigger && c.Taking))
                    foreach (Collider2D wall in solids.Where(w => Meet(own, w)))
                        PushOut(body, own.Box(), wall.Box());
            }
        }

        static void PushOut(Rigidbody2D body, (Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) w)
        {
            if (!Overlap(a, w))
                return;
            float left = a.max.x - w.min.x, right = w.max.x - a.min.x, down = a.max.y - w.min.y, up = w.max.y - a.min.y;
            float dx = left < right ? -left : right, dy = down < up ? -down : up;
            if (Math.Abs(dx) < Math.Abs(dy))
            {
                body.transform.position += new Vector3(dx, 0, 0);
                // Only the velocity across the contact is zeroed; with no friction, unlike Unity's
                // default material, sliding along a surface keeps its speed.
                body.velocity.x = 0;
            }
            else
            {
                body.transform.position += new Vector3(0, dy, 0);
                body.velocity.y = 0;
            }
        }

        // A collider that goes away leaves its pairs at once.
        internal static void Leave(GameObject go)
        {
            foreach ((Collider2D a, Collider2D b) pair in touching.Where(p => p.Item1.gameObject == go || p.Item2.gameObject == go).ToList())
            {
                touching.Remove(pair);
                Tell(pair.a, pair.b, "OnTriggerExit2D");
            }
        }

        // Sent to each collider's object and to its body's object, with the other collider.
        static void Tell(Collider2D a, Collider2D b, string message)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                GameObject go = self.gameObject, bodyObject = self.attachedRigidbody?.gameObject;
                if (!go.destroyed)
                    Engine.Send(go, message, other);
                if (bodyObject != null && bodyObject != go && !bodyObject.destroyed)
                    Engine.Send(bodyObject, message, other);
            }
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders().FirstOrDefault(c =>
            {
                (Vector2 min, Vector2 max) = c.Box();
                var near = new Vector2(Math.Clamp(point.x, min.x, max.x), Math.Clamp(point.y, min.y, max.y));
                return (layerMask & 1 << c.gameObject.layer) != 0 && (near - point).magnitude <= radius;
            });

        // The nearest collider of a masked layer on the ray; one the ray starts in is hit at once.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 d = direction.normalized;
            if (d.magnitude == 0)
                return default;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                (Vector2 min, Vector2 max) = c.Box();
                float enter = 0, exit = distance;
                if (!Slab(origin.x, d.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, d.y, min.y, max.y, ref enter, ref exit))
                    continue;
                if (enter < best.distance)
                    best = new RaycastHit2D { collider = c, distance = enter };
            }
            return best.collider != null ? best : default;
        }

        static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-7f)
                return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }
}
