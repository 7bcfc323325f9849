// Stand-in for the A* Pathfinding Project's GraphUpdateScene component: marks its area of the graph walkable or not.
// There is no graph here (it lives in scenes that are not written), so it keeps its settings and counts its updates.
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateScene : MonoBehaviour
    {
        public bool modifyWalkability;

        public bool setWalkability;

        public int appliedCount { get; private set; }

        public void Apply(AstarPath active)
        {
            if (active == null)
            {
                Debug.LogWarning("GraphUpdateScene: no AstarPath in the scene to update.");
                return;
            }
            appliedCount++;
        }
    }
}
