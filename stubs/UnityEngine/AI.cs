// Stand-in for the Unity engine's navigation (UnityEngine.AI): a NavMeshAgent that walks straight
// to its destination, there being no baked NavMesh outside Unity.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : MonoBehaviour
    {
        Vector3 target;
        Vector3 lastVelocity;
        bool hasPath;

        /// <summary>Walking speed in units a second (Unity's default 3.5).</summary>
        public float speed = 3.5f;

        /// <summary>Where the agent walks to; setting it starts the walk.</summary>
        public Vector3 destination
        {
            set { target = value; hasPath = true; }
        }

        /// <summary>The last frame's step divided by its time; zero when stopped or disabled.</summary>
        public Vector3 velocity => enabled && gameObject.activeInHierarchy ? lastVelocity : Vector3.zero;

        void Update()
        {
            lastVelocity = Vector3.zero;
            float dt = Time.deltaTime;
            if (!hasPath || dt <= 0f) return;

            Vector3 toTarget = target - transform.position;
            float distance = toTarget.magnitude;
            if (distance <= 0f)
            {
                hasPath = false;
                return;
            }

            float stepLength = System.Math.Min(speed * dt, distance);
            Vector3 step = toTarget * (stepLength / distance);
            transform.position = transform.position + step;
            lastVelocity = step * (1f / dt);

            // Like Unity's agent (updateRotation), it faces the way it walks, turning about the vertical.
            Vector3 flat = new Vector3(step.x, 0f, step.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
