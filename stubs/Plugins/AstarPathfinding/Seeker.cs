// Stand-in for the A* Pathfinding Project's Seeker component: the graphs live in scenes that are not written, so a
// requested path goes straight from the start to the end and is handed to the callback on the next frame.
using System.Collections;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public StartEndModifier startEndModifier = new StartEndModifier();

        private Path pendingPath;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            ABPath path = ABPath.Construct(start, end, callback);
            path.vectorPath.Add(start);
            path.vectorPath.Add(end);

            // A new request cancels the one still being computed; its callback is not called.
            if (pendingPath != null)
            {
                pendingPath.Error("Canceled path because a new one was requested.");
            }
            pendingPath = path;

            if (isActiveAndEnabled)
            {
                StartCoroutine(ReturnPath(path));
            }
            else
            {
                Complete(path);
            }
            return path;
        }

        private IEnumerator ReturnPath(Path path)
        {
            yield return null;

            if (pendingPath == path)
            {
                Complete(path);
            }
        }

        private void Complete(Path path)
        {
            pendingPath = null;
            if (path.callback != null)
            {
                path.callback(path);
            }
        }
    }
}
