// Stand-in for Unity's engine (UnityEngine.AI): agents walk a straight line toward their destination at their speed each frame.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool _hasPath;
        static bool _hooked;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        /// <summary>
        /// Always false here because the path is ready at once, while Unity can keep pathPending
        /// true for a while as it computes the path.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath => _hasPath;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 velocity { get; private set; }
        public Vector3 desiredVelocity => _hasPath && !isStopped ? (_destination - transform.position).normalized * speed : Vector3.zero;
        public float remainingDistance => _hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!_hooked) { _hooked = true; Engine.Frame += MoveAll; Engine.Resetting += () => { Engine.Frame -= MoveAll; _hooked = false; }; }
            _destination = target;
            _hasPath = true;
            return true;
        }

        static void MoveAll()
        {
            foreach (var a in FindObjectsOfType<NavMeshAgent>())
                if (a.enabled) a.Move(Time.deltaTime);
        }

        void Move(float dt)
        {
            if (!_hasPath || isStopped) { velocity = Vector3.zero; return; }
            var pos = transform.position;
            // Walks all the way to the destination: stoppingDistance is ignored here, while
            // Unity's agent stops once within it.
            var next = Vector3.MoveTowards(pos, _destination, speed * dt);
            velocity = dt > 0 ? (next - pos) / dt : Vector3.zero;
            transform.position = next;
            if ((next - pos).sqrMagnitude > 1e-8f)
            {
                var flat = next - pos; flat.y = 0;
                if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
