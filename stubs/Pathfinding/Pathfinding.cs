// Stands in for the A* Pathfinding plug-in: no graph is built or searched. AstarPath keeps the
// areas it is asked to rescan, so a run can read them; the graph transform's maths is real.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    public List<GraphUpdateObject> updates = new List<GraphUpdateObject>();

    void Awake()
    {
        active = this;
    }

    public void UpdateGraphs(GraphUpdateObject update) => updates.Add(update);
}

namespace Pathfinding
{
    public struct GraphMask
    {
    }

    public class GraphUpdateObject
    {
        public Bounds bounds;
        public bool updatePhysics = true;

        public GraphUpdateObject(Bounds bounds)
        {
            this.bounds = bounds;
        }
    }
}

namespace Pathfinding.Util
{
    public class GraphTransform
    {
        Matrix4x4 matrix, inverseMatrix;

        public GraphTransform(Matrix4x4 matrix)
        {
            this.matrix = matrix;
            inverseMatrix = matrix.inverse;
        }

        public Vector3 Transform(Vector3 point) => matrix.MultiplyPoint3x4(point);
        public Vector3 InverseTransform(Vector3 point) => inverseMatrix.MultiplyPoint3x4(point);
    }
}
