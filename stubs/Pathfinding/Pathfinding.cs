// Stand-in for the A* Pathfinding Project (Pathfinding.*, AstarPath; plug-in not available): grid graphs with walkable
// nodes and a real A* search between them, queued by Seeker.StartPath and answered on the next frame (or at once by
// AstarPath.WaitForPath).
//
// How a graph is built (as with the real library from code):
//   AstarPath astar = someGameObject.AddComponent<AstarPath>();          // AstarPath.active is set in its Awake
//   GridGraph g = (GridGraph)AstarPath.active.data.AddGraph(typeof(GridGraph));
//   g.SetDimensions(width, depth, 1f);                                  // nodeSize 1
//   g.center = new Vector3(width / 2f - 0.5f, 0, depth / 2f - 0.5f);      // node (x, z) then sits at world (x, 0, z)
//   AstarPath.active.Scan();                                             // builds g.nodes: nodes[z * width + x], all walkable
// NodeIndex numbers the nodes of all graphs in order (graph 1 starts at the node count of graph 0). A path request
// (start, end, graphMask) snaps each point to the nearest walkable node of the graphs in the mask, then searches the
// eight neighbours (four with neighbours = NumNeighbours.Four), straight steps costing 1000, diagonal 1414 (not past a
// blocked side when cutCorners is false), plus the Penalty of the node entered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public enum NumNeighbours { Four, Eight }

    public abstract class GraphNode
    {
        internal int nodeIndex;
        bool walkable = true;

        public int NodeIndex { get { return nodeIndex; } }
        public bool Walkable { get { return walkable; } set { walkable = value; } }
        public uint Penalty { get; set; }
        public uint GraphIndex { get; internal set; }
    }

    public class GridNode : GraphNode
    {
        internal int x, z;
        public int XCoordinateInGrid { get { return x; } }
        public int ZCoordinateInGrid { get { return z; } }
    }

    public abstract class NavGraph
    {
        public uint graphIndex;
        internal abstract int NodeCount { get; }
        internal abstract void ScanInternal(ref int nextNodeIndex);
    }

    public class GridGraph : NavGraph
    {
        public int width;
        public int depth;
        public float nodeSize = 1f;
        public Vector3 center;
        public NumNeighbours neighbours = NumNeighbours.Eight;
        public bool cutCorners = true;
        public GridNode[] nodes;

        public void SetDimensions(int width, int depth, float nodeSize)
        {
            this.width = width;
            this.depth = depth;
            this.nodeSize = nodeSize;
        }

        internal override int NodeCount { get { return nodes == null ? 0 : nodes.Length; } }

        internal override void ScanInternal(ref int nextNodeIndex)
        {
            nodes = new GridNode[width * depth];
            for (int z = 0; z < depth; z++)
                for (int x = 0; x < width; x++)
                {
                    GridNode n = new GridNode { x = x, z = z };
                    n.nodeIndex = nextNodeIndex++;
                    n.GraphIndex = graphIndex;
                    nodes[z * width + x] = n;
                }
        }

        // The cell that holds a world point (clamped into the grid), as GetNearest does.
        internal void Cell(Vector3 p, out int x, out int z)
        {
            float ox = center.x - width * nodeSize / 2f;
            float oz = center.z - depth * nodeSize / 2f;
            x = Mathf.Clamp((int)Math.Floor((p.x - ox) / nodeSize), 0, width - 1);
            z = Mathf.Clamp((int)Math.Floor((p.z - oz) / nodeSize), 0, depth - 1);
        }

        internal Vector3 NodePosition(GridNode n)
        {
            return new Vector3(center.x - width * nodeSize / 2f + (n.x + 0.5f) * nodeSize, center.y, center.z - depth * nodeSize / 2f + (n.z + 0.5f) * nodeSize);
        }

        internal GridNode Node(int x, int z)
        {
            if (nodes == null || x < 0 || z < 0 || x >= width || z >= depth) return null;
            return nodes[z * width + x];
        }

        // Nearest walkable node to a world point: rings of growing size around its cell.
        internal GridNode NearestWalkable(Vector3 p, out float sqrDistance)
        {
            sqrDistance = float.PositiveInfinity;
            if (nodes == null || nodes.Length == 0) return null;
            int cx, cz;
            Cell(p, out cx, out cz);
            GridNode best = null;
            int maxRing = Math.Max(width, depth);
            for (int r = 0; r <= maxRing; r++)
            {
                for (int z = cz - r; z <= cz + r; z++)
                    for (int x = cx - r; x <= cx + r; x++)
                    {
                        if (Math.Max(Math.Abs(x - cx), Math.Abs(z - cz)) != r) continue;
                        GridNode n = Node(x, z);
                        if (n == null || !n.Walkable) continue;
                        Vector3 d = NodePosition(n) - p;
                        float sq = d.x * d.x + d.z * d.z;
                        if (sq < sqrDistance) { sqrDistance = sq; best = n; }
                    }
                if (best != null && r * nodeSize > Math.Sqrt(sqrDistance) + nodeSize) break;
            }
            return best;
        }
    }

    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];

        public GridGraph gridGraph
        {
            get
            {
                foreach (NavGraph g in graphs) if (g is GridGraph) return (GridGraph)g;
                return null;
            }
        }

        public NavGraph AddGraph(Type type)
        {
            NavGraph g = (NavGraph)Activator.CreateInstance(type);
            g.graphIndex = (uint)graphs.Length;
            NavGraph[] more = new NavGraph[graphs.Length + 1];
            graphs.CopyTo(more, 0);
            more[graphs.Length] = g;
            graphs = more;
            return g;
        }
    }

    public class Path
    {
        public List<GraphNode> path = new List<GraphNode>();
        public bool error;
        public string errorLog = "";

        internal Vector3 startPoint;
        internal Vector3 endPoint;
        internal int graphMask = -1;
        internal OnPathDelegate callback;
        internal Seeker seeker;
        internal bool computed;
    }
}

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public Pathfinding.AstarData data = new Pathfinding.AstarData();

    // A* 3.x name of the same data
    public Pathfinding.AstarData astarData { get { return data; } }

    public Pathfinding.NavGraph[] graphs { get { return data.graphs; } }

    static readonly List<Pathfinding.Path> queue = new List<Pathfinding.Path>();

    static AstarPath()
    {
        StubEngine.Resetting += () => { queue.Clear(); active = null; };
    }

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    // Builds the nodes of every graph and numbers them in graph order.
    public void Scan()
    {
        // Every node comes out walkable with no penalty, because the stub tests nothing under the
        // nodes. The real grid scan checks the colliders under each node to decide whether it is
        // walkable.
        int next = 0;
        foreach (Pathfinding.NavGraph g in data.graphs) g.ScanInternal(ref next);
    }

    internal static void Enqueue(Pathfinding.Path p)
    {
        StubEngine.FrameUpdate -= ProcessQueue;   // keep exactly one subscription (also after StubEngine.Reset)
        StubEngine.FrameUpdate += ProcessQueue;
        queue.Add(p);
    }

    // Searches a path that is still queued now and returns it to its seeker (A* 3.x blocks until it is calculated).
    public static void WaitForPath(Pathfinding.Path p)
    {
        if (!queue.Remove(p)) return;
        Pathfinding.PathSearch.Compute(p);
        if (p.seeker != null) p.seeker.Returned(p);
    }

    internal static void Cancel(Pathfinding.Path p)
    {
        queue.Remove(p);
    }

    // Paths asked for before this frame are searched now and returned to their seekers.
    static void ProcessQueue()
    {
        Pathfinding.Path[] batch = queue.ToArray();
        queue.Clear();
        foreach (Pathfinding.Path p in batch)
        {
            Pathfinding.PathSearch.Compute(p);
            if (p.seeker != null) p.seeker.Returned(p);
        }
    }
}
