// Stand-in for the Unity engine's navigation: an agent walks straight toward its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasTarget;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public float radius { get; set; } = 0.5f;
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return hasTarget; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public Vector3 velocity { get; set; }
        public Vector3 destination { get { return hasTarget ? target : transform.position; } set { SetDestination(value); } }
        public float remainingDistance { get { return hasTarget ? Vector3.Distance(transform.position, target) : 0f; } }
        public bool SetDestination(Vector3 value) { target = value; hasTarget = true; return true; }
        public void ResetPath() { hasTarget = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 position) { transform.position = position; return true; }
        public void Move(Vector3 offset) { transform.position += offset; }

        internal void Step()
        {
            if (!hasTarget || isStopped || !isActiveAndEnabled) { velocity = Vector3.zero; return; }
            var to = target - transform.position;
            if (to.magnitude <= stoppingDistance) { velocity = Vector3.zero; return; }
            var next = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            velocity = Time.deltaTime > 0f ? (next - transform.position) / Time.deltaTime : Vector3.zero;
            // The agent turns to face the target at once; angularSpeed, acceleration, radius and
            // avoidancePriority are stored but never used, unlike Unity.
            if (updateRotation && new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
            transform.position = next;
        }
    }

    public class NavMeshObstacle : Behaviour { public bool carving { get; set; } }

    public struct NavMeshHit { public Vector3 position { get; set; } public bool hit { get; set; } }

    public static class NavMesh
    {
        /// <summary>
        /// Always succeeds and returns the source position unchanged, whatever maxDistance and
        /// areaMask are, whereas Unity looks for the nearest NavMesh point in range and can return
        /// false.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }
}
