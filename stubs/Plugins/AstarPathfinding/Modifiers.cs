// Stand-in for the A* Pathfinding Project's path modifiers (StartEndModifier, SimpleSmoothModifier, FunnelModifier):
// a straight path has nothing to smooth, so they keep their settings and leave paths as they are.
using System;
using UnityEngine;

namespace Pathfinding
{
    [Serializable]
    public class StartEndModifier
    {
        public enum Exactness
        {
            SnapToNode,
            Original,
            Interpolate,
            ClosestOnNode,
            NodeConnection
        }

        public Exactness exactStartPoint = Exactness.ClosestOnNode;

        public Exactness exactEndPoint = Exactness.ClosestOnNode;

        public bool useRaycasting;

        public LayerMask mask = -1;

        public bool useGraphRaycasting;
    }

    public class SimpleSmoothModifier : MonoBehaviour
    {
    }

    public class FunnelModifier : MonoBehaviour
    {
    }
}
