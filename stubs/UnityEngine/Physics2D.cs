// Stand-in of the Unity engine: 2D bodies and box colliders. Each step moves the bodies, lets
// them rest on colliders without a body (floors), and sends OnCollisionEnter2D once when two
// colliders start to overlap. Nothing more.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public RigidbodyConstraints2D constraints;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force;
            else this.force += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += torque / Inertia * Mathf.Rad2Deg;
            else this.torque += torque;
        }

        // Mass 1; the rotational inertia of a small body.
        const float Inertia = 0.1f;

        internal void Move(float dt)
        {
            // Gravity is fixed at 9.81 downward on every body, where Unity uses the project's
            // gravity scaled by each body's gravityScale.
            velocity += (force + Vector2.down * 9.81f) * dt;
            angularVelocity += torque / Inertia * Mathf.Rad2Deg * dt;
            force = Vector2.zero;
            torque = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.localEuler.z += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        internal Vector2 Size = new Vector2(1, 1);

        /// <summary>
        /// The bounds are an axis-aligned box of Size around the position; the object's scale and
        /// rotation are not applied, as they are in Unity.
        /// </summary>
        internal Vector2 Min => (Vector2)transform.position - Size / 2;
        internal Vector2 Max => (Vector2)transform.position + Size / 2;

        internal bool Overlaps(Collider2D other) =>
            Min.x <= other.Max.x + 1e-4f && other.Min.x <= Max.x + 1e-4f && Min.y <= other.Max.y + 1e-4f && other.Min.y <= Max.y + 1e-4f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get => Size; set => Size = value; }
    }

    /// <summary>
    /// Collides as the same 1 by 1 box, not as a polygon shaped to the sprite as in Unity.
    /// </summary>
    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<long> ignoredPairs = new HashSet<long>(), contacts = new HashSet<long>();
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        static long Key(Object a, Object b) => a.ID < b.ID ? (long)a.ID << 32 | (uint)b.ID : (long)b.ID << 32 | (uint)a.ID;

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) ignoredPairs.Add(Key(collider1, collider2));
            else ignoredPairs.Remove(Key(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;

        static bool Ignored(Collider2D a, Collider2D b) => ignoredLayers[a.go.layer, b.go.layer] || ignoredPairs.Contains(Key(a, b));

        internal static void Step(float dt)
        {
            var colliders = Player.Live<Collider2D>().Where(c => c.enabled).ToList();
            var isStatic = colliders.Select(c => c.GetComponent<Rigidbody2D>() == null).ToArray();
            var statics = colliders.Where((c, i) => isStatic[i]).ToList();
            foreach (var body in Player.Live<Rigidbody2D>().ToList())
            {
                float bottom = body.transform.position.y;
                body.Move(dt);
                var own = body.GetComponent<Collider2D>();
                if (own == null || !own.enabled || body.velocity.y > 0) continue;
                bottom -= own.Size.y / 2;
                foreach (var floor in statics)
                    if (bottom >= floor.Max.y - 1e-3f && !Ignored(own, floor) && own.Overlaps(floor))
                    {
                        body.transform.position += Vector3.up * (floor.Max.y - own.Min.y);
                        body.velocity.y = 0;
                    }
            }
            var touching = new List<(Collider2D, Collider2D)>();
            var now = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.go == b.go || (isStatic[i] && isStatic[j]) || Ignored(a, b) || !a.Overlaps(b)) continue;
                    long key = Key(a, b);
                    now.Add(key);
                    if (!contacts.Contains(key)) touching.Add((a, b));
                }
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var (a, b) in touching)
            {
                a.go.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b }, SendMessageOptions.DontRequireReceiver);
                b.go.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
