// Stand-in for the A* Pathfinding Project's Seeker component and its search (plug-in not available): a path request is
// searched on the next frame and handed to the callback; a new request of the same seeker cancels the pending one,
// whose callback is then not called (as in the real Seeker).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        [NonSerialized] Path current;

        public Path StartPath(Vector3 start, Vector3 end)
        {
            return StartPath(start, end, null, -1);
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            return StartPath(start, end, callback, -1);
        }

        /// <summary>
        /// A path is only searched, never post-processed: no modifiers run and no pathCallback
        /// field is called. The A* Pathfinding Project's Seeker runs its modifiers and also calls
        /// its pathCallback, besides the callback passed here.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask)
        {
            if (current != null && !current.computed)
            {
                AstarPath.Cancel(current);
                current.error = true;
                current.errorLog = "Canceled path because a new one was requested";
            }
            Path p = new Path { startPoint = start, endPoint = end, callback = callback, graphMask = graphMask, seeker = this };
            current = p;
            AstarPath.Enqueue(p);
            return p;
        }

        internal void Returned(Path p)
        {
            if (this == null || p != current) return;
            if (p.callback != null) p.callback(p);
        }
    }

    static class PathSearch
    {
        /// <summary>
        /// Only grid graphs are searched in this stub. The A* Pathfinding Project also searches its
        /// other graph types, such as navmesh and point graphs, which are skipped here.
        /// </summary>
        internal static void Compute(Path p)
        {
            p.computed = true;
            AstarPath astar = AstarPath.active;
            if (astar == null) { Fail(p, "No AstarPath object in the scene"); return; }
            GridGraph graph = null;
            GridNode start = null;
            float best = float.PositiveInfinity;
            foreach (NavGraph g in astar.data.graphs)
            {
                GridGraph gg = g as GridGraph;
                if (gg == null || (p.graphMask & (1 << (int)gg.graphIndex)) == 0) continue;
                float sq;
                GridNode n = gg.NearestWalkable(p.startPoint, out sq);
                if (n != null && sq < best) { best = sq; start = n; graph = gg; }
            }
            if (start == null) { Fail(p, "Couldn't find a node close to the start point"); return; }
            float sqEnd;
            GridNode end = graph.NearestWalkable(p.endPoint, out sqEnd);
            if (end == null) { Fail(p, "Couldn't find a node close to the end point"); return; }
            List<GraphNode> found = Search(graph, start, end);
            if (found == null) { Fail(p, "Searched whole area but could not find target"); return; }
            p.path.AddRange(found);
        }

        static void Fail(Path p, string log)
        {
            p.error = true;
            p.errorLog = log;
        }

        static readonly int[] dx = { 1, 0, -1, 0, 1, -1, -1, 1 };
        static readonly int[] dz = { 0, 1, 0, -1, 1, 1, -1, -1 };

        // A* over the grid with a Euclidean heuristic (in the same units as the costs).
        static List<GraphNode> Search(GridGraph g, GridNode start, GridNode end)
        {
            int count = g.nodes.Length;
            int[] cost = new int[count];
            int[] from = new int[count];
            bool[] closed = new bool[count];
            for (int i = 0; i < count; i++) { cost[i] = int.MaxValue; from[i] = -1; }
            int startI = start.z * g.width + start.x;
            int endI = end.z * g.width + end.x;
            cost[startI] = 0;
            PriorityQueue<int, long> open = new PriorityQueue<int, long>();
            open.Enqueue(startI, H(g, startI, endI));
            int dirs = g.neighbours == NumNeighbours.Four ? 4 : 8;
            while (open.Count > 0)
            {
                int cur = open.Dequeue();
                if (closed[cur]) continue;
                closed[cur] = true;
                if (cur == endI) break;
                int cx = cur % g.width, cz = cur / g.width;
                for (int d = 0; d < dirs; d++)
                {
                    int nx = cx + dx[d], nz = cz + dz[d];
                    GridNode n = g.Node(nx, nz);
                    if (n == null || !n.Walkable) continue;
                    if (d >= 4)
                    {
                        GridNode a = g.Node(cx + dx[d], cz), b = g.Node(cx, cz + dz[d]);
                        bool aOpen = a != null && a.Walkable, bOpen = b != null && b.Walkable;
                        if (g.cutCorners ? (!aOpen && !bOpen) : (!aOpen || !bOpen)) continue;
                    }
                    int ni = nz * g.width + nx;
                    if (closed[ni]) continue;
                    long c = (long)cost[cur] + (d < 4 ? 1000 : 1414) + n.Penalty;
                    if (c >= cost[ni]) continue;
                    cost[ni] = (int)Math.Min(c, int.MaxValue - 1);
                    from[ni] = cur;
                    open.Enqueue(ni, c + H(g, ni, endI));
                }
            }
            if (!closed[endI]) return null;
            List<GraphNode> path = new List<GraphNode>();
            for (int i = endI; i != -1; i = from[i]) path.Add(g.nodes[i]);
            path.Reverse();
            return path;
        }

        static long H(GridGraph g, int a, int b)
        {
            double x = a % g.width - b % g.width, z = a / g.width - b / g.width;
            return (long)(Math.Sqrt(x * x + z * z) * 1000);
        }
    }
}
