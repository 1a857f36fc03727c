// Stand-in for the game engine's 2D physics: contacts between boxes and a point raycast, with no
// solver and no gravity (see shared/ENGINE.md).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        private bool sleeping;

        public Vector2 position
        {
            get { return this.transform.position; }
            set { this.transform.position = new Vector3(value.x, value.y, this.transform.position.z); }
        }

        public void Sleep() => this.sleeping = true;
        public void WakeUp() => this.sleeping = false;
        public bool IsSleeping() => this.sleeping;

        /// <summary>
        /// Adds force / mass to the velocity, as an impulse.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) => this.velocity += force / this.mass;
    }

    /// <summary>
    /// A box of the given size around its object's position.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        internal bool Contains(Vector2 point) => this.Overlaps(point, Vector2.zero);

        internal bool Overlaps(Vector2 center, Vector2 otherSize)
        {
            Vector2 mine = this.transform.position;
            return System.Math.Abs(mine.x - center.x) * 2 <= this.size.x + otherSize.x
                && System.Math.Abs(mine.y - center.y) * 2 <= this.size.y + otherSize.y;
        }
    }

    /// <summary>
    /// What a receiver gets: the other object's collider and its own as otherCollider.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other, Collider2D own)
        {
            this.collider = other;
            this.otherCollider = own;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public GameObject gameObject => this.collider.gameObject;
        public Transform transform => this.collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        /// <summary>
        /// The bits of the named layers, from the layer names that the host gave.
        /// </summary>
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(n => System.Array.IndexOf(Engine.layers, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | (1 << i));
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// The zero-direction cast that src/ makes: the first collider on a layer in the mask whose
        /// box holds the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(origin)) };

        private static List<Collider2D> Colliders() =>
            Engine.ActiveObjects().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// Moves awake bodies by velocity × deltaTime, then sends OnCollisionEnter2D to both sides of
        /// each pair that begins to overlap, one of them with a Rigidbody2D.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.ActiveObjects().Select(g => g.GetComponent<Rigidbody2D>()).ToList())
            {
                if (body != null && !body.IsSleeping())
                {
                    body.position += body.velocity * Time.deltaTime;
                }
            }
            List<Collider2D> colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Overlaps(b.transform.position, b.size))
                    {
                        now.Add((a, b));
                        if (!contacts.Contains((a, b)))
                        {
                            Send(a, b);
                            Send(b, a);
                        }
                    }
                }
            }
            contacts = now;
        }

        private static void Send(Collider2D own, Collider2D other)
        {
            var collision = new Collision2D(other, own);
            foreach (MonoBehaviour mb in own.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(mb, "OnCollisionEnter2D", collision);
            }
        }
    }
}
