// Stand-in for the Unity engine: plain navigation.
// Rule: the path is the straight line from where the agent stands to its destination, walked at its speed unless stopped.
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        public NavMeshPath path { get; private set; } = new NavMeshPath();
        Vector3 _destination;
        bool _hasDestination;

        /// <summary>
        /// Always returns true in this stub and walks a straight line through anything in the way,
        /// unlike Unity, which plans around the baked navigation mesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasDestination = true;
            path = new NavMeshPath { corners = new[] { transform.position, target } };
            return true;
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (NavMeshAgent)base.CloneFor(owner);
            copy.path = new NavMeshPath();
            return copy;
        }

        internal static void Step()
        {
            foreach (NavMeshAgent agent in Engine.SceneObjects().SelectMany(g => g.components).OfType<NavMeshAgent>().ToList())
            {
                if (agent._hasDestination && !agent.isStopped && agent.isActiveAndEnabled)
                {
                    Vector3 to = agent._destination - agent.transform.position;
                    float step = agent.speed * Time.deltaTime;
                    agent.transform.position = to.magnitude <= step ? agent._destination : agent.transform.position + to.normalized * step;
                }
            }
        }
    }
}
