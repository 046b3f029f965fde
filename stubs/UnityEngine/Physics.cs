// Stand-in for the Unity engine: colliders found by plain overlap, trigger and collision messages, Rigidbody values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step pairs each live collider with every later one. A pair counts as touching when the
    /// centers lie within the summed reaches, or when a center lies inside a box grown by the other
    /// collider's reach. Step compares this set with the one kept from the step before to choose
    /// enter, stay or exit messages, and it moves no body.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return new Bounds(Center, Vector3.one * 2f * Reach); } }
        public PhysicMaterial material { get; set; }
        internal virtual Vector3 Center { get { return transform.position; } }
        internal virtual float Reach { get { return 0.5f; } }
        internal virtual bool Contains(Vector3 p, float margin)
        {
            return (p - Center).magnitude <= Reach + margin;
        }
        internal bool Live { get { return !destroyed && isEnabled && gameObject.activeInHierarchy; } }
        public Vector3 ClosestPoint(Vector3 p) { return Contains(p, 0f) ? p : Center + (p - Center).normalized * Reach; }
    }

    public class PhysicMaterial : Object { }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override float Reach
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        /// <summary>
        /// Unlike Unity's capsule, this one acts as a sphere whose radius is multiplied by the x
        /// scale alone, and height is ignored.
        /// </summary>
        internal override float Reach { get { return radius * Mathf.Abs(transform.lossyScale.x); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        Vector3 Half { get { var s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
        internal override float Reach { get { return Mathf.Max(Half.x, Mathf.Max(Half.y, Half.z)); } }
        internal override bool Contains(Vector3 p, float margin)
        {
            var d = p - Center; var h = Half;
            return Mathf.Abs(d.x) <= h.x + margin && Mathf.Abs(d.y) <= h.y + margin && Mathf.Abs(d.z) <= h.z + margin;
        }
    }

    public class MeshCollider : Collider { public bool convex { get; set; } }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once here, while Unity applies forces during its next physics
            // step.
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1f);
        }
        /// <summary>
        /// Divides by mass, where Unity divides by the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.fixedDeltaTime / mass; }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque * Time.fixedDeltaTime / mass; }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion q) { transform.rotation = q; }
        public void Sleep() { velocity = Vector3.zero; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        /// <summary>
        /// This is only the other body's velocity, where Unity gives the difference of the two
        /// bodies' velocities. Likewise, contacts gives one point at the other transform with a
        /// zero normal.
        /// </summary>
        public Vector3 relativeVelocity { get { return rigidbody != null ? rigidbody.velocity : Vector3.zero; } }
        public ContactPoint[] contacts { get { return new[] { new ContactPoint { point = collider.transform.position } }; } }
    }

    public struct ContactPoint { public Vector3 point; public Vector3 normal; }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) { return origin + direction * d; }
    }

    public struct LayerMask
    {
        public int value;
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name)
        {
            // An unknown name is added and gets a new index, where Unity returns -1 for it.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
        public static string LayerToName(int layer) { return layer < names.Count ? names[layer] : ""; }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) m |= 1 << NameToLayer(n); return m; }
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public static class Physics
    {
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        internal static void Reset() { touching.Clear(); }

        static IEnumerable<Collider> All()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Live);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider && !(b is BoxCollider)) return a.Contains(b.Center, b.Reach);
            if (b is BoxCollider && !(a is BoxCollider)) return b.Contains(a.Center, a.Reach);
            if (a is BoxCollider) return a.Contains(b.Center, b.Reach);
            return (a.Center - b.Center).magnitude <= a.Reach + b.Reach;
        }

        /// <summary>Once a frame: enter, stay and exit messages for the pairs that touch.</summary>
        internal static void Step()
        {
            var cols = All().ToList();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (a.gameObject == b.gameObject || a.transform.IsChildOf(b.transform) && b.attachedRigidbody == a.attachedRigidbody && a.attachedRigidbody != null) continue;
                    // Trigger pairs pass here even when neither collider has a Rigidbody, but
                    // Unity sends trigger messages only when one of the two has one.
                    if (!a.isTrigger && !b.isTrigger && a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (!Overlap(a, b)) continue;
                    var key = Key(a, b);
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool fresh = !touching.Contains(key);
                    string message = trigger ? (fresh ? "OnTriggerEnter" : "OnTriggerStay") : (fresh ? "OnCollisionEnter" : "OnCollisionStay");
                    Send(a, b, message, trigger);
                }
            foreach (var old in touching)
            {
                if (now.Contains(old)) continue;
                var a = old.Key; var b = old.Value;
                if (a == null || b == null) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, b, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger);
            }
            touching = now;
        }

        static KeyValuePair<Collider, Collider> Key(Collider a, Collider b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
        }

        static void Send(Collider a, Collider b, string message, bool trigger)
        {
            if (a.gameObject.activeInHierarchy && b != null) Deliver(a.gameObject, message, trigger ? (object)b : new Collision(b));
            if (b.gameObject.activeInHierarchy && a != null) Deliver(b.gameObject, message, trigger ? (object)a : new Collision(a));
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            // Disabled behaviours get no trigger messages here, unlike Unity, which sends trigger
            // messages to disabled behaviours too.
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m && m.isActiveAndEnabled) EngineLoop.Call(m, message, arg);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, ~0); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            // The QueryTriggerInteraction argument is ignored, so triggers are always returned.
            return All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(position, radius)).ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = ~0) { return OverlapSphere(position, radius, layerMask).Length > 0; }

        // No physics scene to cast against: rays hit nothing.
        public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { hit = default(RaycastHit); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { hit = default(RaycastHit); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { hit = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = default(RaycastHit); return false; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return new RaycastHit[0]; }
        public static bool Linecast(Vector3 start, Vector3 end) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit) { hit = default(RaycastHit); return false; }
        /// <summary>
        /// Does nothing, where in Unity the pair would stop colliding.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
    }
}
