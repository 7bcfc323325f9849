// Stand-in for the A* Pathfinding Project's paths (Pathfinding.Path, ABPath, OnPathDelegate): a computed path from a
// start point to an end point, as the list of points to walk through.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();

        public OnPathDelegate callback;

        public bool error { get; private set; }

        public string errorLog { get; private set; } = string.Empty;

        public void Error(string message)
        {
            error = true;
            errorLog += message;
        }
    }

    public class ABPath : Path
    {
        public Vector3 originalStartPoint;

        public Vector3 originalEndPoint;

        public Vector3 startPoint;

        public Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            return new ABPath
            {
                originalStartPoint = start,
                originalEndPoint = end,
                startPoint = start,
                endPoint = end,
                callback = callback
            };
        }
    }
}
