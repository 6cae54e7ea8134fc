// Stand-in for Unity's UnityEngine.Physics/Ray/RaycastHit (engine not available headless): no colliders exist; a ray
// hits only the object the host pressed with Input.SimulatePress(GameObject), during that press's frame.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The object rays hit while the simulated press lasts (set by Input.SimulatePress(GameObject)).</summary>
        public static GameObject simulatedHit;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, ~(1 << 2));
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, ~(1 << 2));
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            GameObject go = Input.pressOver ? null : simulatedHit;
            if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) return false;
            Vector3 p = go.transform.position;
            hitInfo = new RaycastHit { transform = go.transform, point = p, distance = Vector3.Distance(ray.origin, p) };
            return true;
        }
    }
}
