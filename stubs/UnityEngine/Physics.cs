// Stand-in for the Unity engine: box colliders, ray casts, and bodies that fall until they land.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal bool resting;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            // Only box colliders are tested, and a ray starting inside a box hits it at distance
            // zero, whereas Unity ignores colliders that a ray starts inside.
            foreach (var box in GameObject.ActiveComponents<BoxCollider>())
            {
                Bounds b = box.bounds;
                float near = 0, far = hitInfo.distance;
                for (int i = 0; i < 3; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (d == 0)
                    {
                        if (o < b.min[i] || o > b.max[i]) far = -1;
                        continue;
                    }
                    float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = box, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider;
        }

        static bool Overlap(Bounds a, Bounds b, int i) => a.min[i] < b.max[i] && a.max[i] > b.min[i];

        // Each body falls until its box meets the first top face below it, rests there, and both sides get OnCollisionEnter.
        internal static void Step(float dt)
        {
            var boxes = GameObject.ActiveComponents<BoxCollider>();
            foreach (var body in GameObject.ActiveComponents<Rigidbody>())
            {
                var box = body.GetComponent<BoxCollider>();
                // A resting body is skipped from then on, even if its velocity is later set,
                // whereas Unity keeps simulating it.
                if (body.resting || !box) continue;
                body.velocity += gravity * dt;
                Vector3 move = body.velocity * dt;
                Bounds b = box.bounds;
                BoxCollider ground = null;
                float top = float.NegativeInfinity;
                foreach (var other in boxes)
                {
                    Bounds o = other.bounds;
                    if (other.gameObject != body.gameObject && o.max.y <= b.min.y + 1e-4f && o.max.y >= b.min.y + move.y && o.max.y > top
                        && Overlap(o, b, 0) && Overlap(o, b, 2))
                    {
                        ground = other;
                        top = o.max.y;
                    }
                }
                if (!ground)
                {
                    body.transform.position += move;
                    continue;
                }
                body.transform.position += new Vector3(move.x, top - b.min.y, move.z);
                body.velocity = Vector3.zero;
                body.resting = true;
                body.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = ground.gameObject, collider = ground });
                ground.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = body.gameObject, collider = box });
            }
        }
    }
}
