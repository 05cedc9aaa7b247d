// Stand-in for Unity's physics: colliders are plain boxes about their object's position, 2D
// colliders are points; nothing falls and nothing is pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// The velocity moves nothing here, while Unity moves the body by it each physics step.
        /// </summary>
        public Vector3 linearVelocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            // Boxes never turn with their object here.
            return Math.Abs(a.x - b.x) * 2f < size.x + other.size.x
                && Math.Abs(a.y - b.y) * 2f < size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2f < size.z + other.size.z;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Collider2D : Component
    {
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector3 point, float radius) =>
            PlayerLoop.Live<Collider2D>().Where(c =>
            {
                Vector3 p = c.transform.position;
                return (p.x - point.x) * (p.x - point.x) + (p.y - point.y) * (p.y - point.y) <= radius * radius;
            }).ToArray();
    }

    static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Sends OnTriggerEnter/OnTriggerExit when a pair with a trigger starts/stops overlapping,
        /// and OnCollisionStay/OnCollisionExit for other pairs, to the scripts of both objects.
        /// </summary>
        internal static void Simulate()
        {
            var colliders = PlayerLoop.Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));

            foreach (var (a, b) in now)
            {
                // A solid pair gets OnCollisionStay from its first frame and never
                // OnCollisionEnter, and needs no Rigidbody, unlike Unity.
                if (!a.isTrigger && !b.isTrigger) Touch(a, b, "OnCollisionStay");
                else if (!touching.Contains((a, b))) Touch(a, b, "OnTriggerEnter");
            }
            foreach (var (a, b) in touching.Except(now))
                Touch(a, b, a.isTrigger || b.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
            touching = now;
        }

        static void Touch(Collider a, Collider b, string message)
        {
            bool trigger = message.StartsWith("OnTrigger");
            a.gameObject.SendMessage(message, trigger ? b : new Collision { gameObject = b.gameObject });
            b.gameObject.SendMessage(message, trigger ? a : new Collision { gameObject = a.gameObject });
        }
    }
}
