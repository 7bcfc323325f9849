// Stand-in for the A* Pathfinding Project's AstarPath component: the object holding the scene's graphs. The graphs
// live in scenes that are not written, so it holds none; it only makes itself the active one.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }
}
