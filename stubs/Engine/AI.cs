// Stand-in for Unity's UnityEngine.AI.NavMeshAgent, written for this project. There is no
// navigation mesh: the path is the straight line, on the ground plane (height ignored), from where
// the agent stood at SetDestination to the destination. The agent does not move its transform; the
// scripts move the avatar from desiredVelocity.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 m_destination, m_direction;
        bool m_hasPath, m_stopped;

        public bool hasPath { get { return m_hasPath; } }
        public bool pathPending { get { return false; } }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_direction = Flat(target - transform.position).normalized;
            m_hasPath = true;
            return true;
        }
        public void Stop() { m_stopped = true; }

        // Disabling takes the agent off the (absent) mesh: path and stop are dropped.
        void OnDisable() { m_hasPath = false; m_stopped = false; }

        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        /// <summary>Ground distance left to the destination; 0 once the agent has passed it along the
        /// path's direction, or without a path.</summary>
        public float remainingDistance
        {
            get
            {
                if (!m_hasPath) return 0f;
                Vector3 left = Flat(m_destination - transform.position);
                return Vector3.Dot(left, m_direction) <= 0f ? 0f : left.magnitude;
            }
        }

        /// <summary>Towards the destination at speed; zero within the stopping distance, stopped or
        /// without a path.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                float left = remainingDistance;
                if (!m_hasPath || m_stopped || !isActiveAndEnabled || left <= stoppingDistance || left <= 0f) return Vector3.zero;
                return Flat(m_destination - transform.position).normalized * speed;
            }
        }
        public Vector3 velocity { get { return desiredVelocity; } set { } }
    }
}
