// Stand-in for the Unity engine: physics (colliders keep their shape and give real bounds; there is no simulation, and a raycast hits nothing).
namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results)
        {
            return 0;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Vector3 point { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // The body this collider moves with: one on its own object or on a parent.
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // The world-space box around the collider.
        public Bounds bounds
        {
            get { return BoundsUtility.ToWorld(LocalBounds(), transform); }
        }

        internal virtual Bounds LocalBounds()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds()
        {
            return new Bounds(center, size);
        }
    }

    public class CharacterController : Collider
    {
        // Moves at the given speed (units per second) for this frame's time; there is no gravity or collision.
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        // There is no simulation, so a force moves nothing.
        public void AddForce(Vector3 force)
        {
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
        }
    }
}
