// Stand-in for an A* path library (outside code): Seeker and Path, written from their one caller in
// src/ (EnemyPathfindingAI). Only the members it uses. A straight line from start to end stands in
// for the grid search, which would outgrow its one caller.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Called with the finished path.
    /// </summary>
    public delegate void OnPathDelegate(Path p);

    /// <summary>
    /// A found path: the points to follow, from the start (index 0) to the end.
    /// </summary>
    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    /// <summary>
    /// Finds paths for the object it is on.
    /// </summary>
    public class Seeker : MonoBehaviour
    {
        /// <summary>
        /// Hands the callback, at once, the straight path [start, end] with no error.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path path = new Path();
            path.error = false;
            path.vectorPath.Add(start);
            path.vectorPath.Add(end);
            if (callback != null)
            {
                callback(path);
            }
            return path;
        }
    }
}
