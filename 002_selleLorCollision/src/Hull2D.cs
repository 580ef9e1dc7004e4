using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace selleLor.Collision
{
    /// <summary>
    /// Describes a convexity determination for a polygon.
    /// </summary>
    public enum PolygonType
    {
        /// <summary>
        /// Indeterminate.
        /// </summary>
        UNKNOWN,
        /// <summary>
        /// Polygon is convex.
        /// </summary>
        CONVEX,
        /// <summary>
        /// Polygon is concave.
        /// </summary>
        CONCAVE,
        /// <summary>
        /// Polygon is an invalid/non-polygon state.
        /// </summary>
        INVALID
    }

    /// <summary>
    /// Represents a polygon to be used in hull calculations.
    /// </summary>
    public class Hull2D
    {
        /// <summary>
        /// Builds a hull without specifying a number of points. This will allocate three initial
        /// points.
        /// </summary>
        public Hull2D()
        {
            // The default hull starts with no vertices; the three slots are capacity only, and
            // AddVertex fills them.
            vertices = new Vector2[3];
            type = PolygonType.UNKNOWN;
        }
        /// <summary>
        /// Builds a hull using the specified list of Vector2s.
        /// </summary>
        /// <param name="points">List of Vector2s in the polygon.</param>
        public Hull2D(params Vector2[] points)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            vertices = new Vector2[points.Length];
            Array.Copy(points, vertices, points.Length);
            // vertexIndex is the count of live vertices; slots beyond it in the array are spare
            // capacity.
            vertexIndex = points.Length;
            type = PolygonType.UNKNOWN;
        }
        private Vector2[] vertices;
        private int vertexIndex;
        private PolygonType type;
        private Vector2? center;

        /// <summary>
        /// Enumerates over all vertices.
        /// </summary>
        public IEnumerable<Vector2> Vertices
        {
            get
            {
                for (int i = 0; i < vertexIndex; i++)
                    yield return vertices[i];
            }
        }
        /// <summary>
        /// Enumerates over all edges.
        /// </summary>
        public IEnumerable<Vector2> Edges
        {
            get
            {
                // An empty edge list doubles as the not-built marker, so a hull with no vertices
                // rebuilds on every access.
                if (edges.Count == 0)
                    BuildEdges();

                for (int i = 0; i < edges.Count; i++)
                    yield return edges[i];
            }
        }
        /// <summary>
        /// The number of vertices in this polygon.
        /// </summary>
        public int VertexCount { get { return vertexIndex; } }
        /// <summary>
        /// The number of edges in this polygon.
        /// </summary>
        public int EdgeCount
        {
            get
            {
                if (edges.Count == 0)
                    BuildEdges();
                return edges.Count;
            }
        }
        /// <summary>
        /// True if convex.
        /// </summary>
        public bool IsConvex 
        { 
            get 
            {
                // The result is cached until a vertex changes; setters reset it to UNKNOWN.
                if (type == PolygonType.UNKNOWN)
                    type = Convex(vertices, vertexIndex);
                return type == PolygonType.CONVEX;
            }
        }
        /// <summary>
        /// True if this polygon is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (type == PolygonType.UNKNOWN)
                    type = Convex(vertices, vertexIndex);
                // Convex never returns UNKNOWN, so after the check above only INVALID counts as
                // not valid.
                return type != PolygonType.INVALID && type != PolygonType.UNKNOWN;
            }
        }
        /// <summary>
        /// True if concave.
        /// </summary>
        public bool IsConcave 
        {
            get
            {
                if (type == PolygonType.UNKNOWN)
                    type = Convex(vertices, vertexIndex);
                return type == PolygonType.CONCAVE;
            }
        }

        /// <summary>
        /// The derived center point of this polygon (average of all vertices combined).
        /// </summary>
        public Vector2 Center 
        {
            get
            {
                //Calculate the center only once unless points have changed.
                if (!center.HasValue)
                {
                    Vector2 c = Vector2.Zero;
                    foreach (Vector2 v in Vertices)
                        c = c + v;
                    // With no vertices this divides by zero, giving NaN components that are then
                    // cached.
                    center = c / VertexCount;
                }
                return center.Value;
            }
        }

        /// <summary>
        /// Gets or sets a vertex at the specified index.
        /// </summary>
        /// <param name="index">Index of the vertex in the polygon.</param>
        /// <returns>The vertex value.</returns>
        public Vector2 this[int index]
        {
            get { return vertices[index]; }
            set
            {
                // Index is checked against the array length, not VertexCount, so spare slots past
                // the last vertex can be written without being counted.
                vertices[index] = value;
                center = null;
                edges.Clear();
                type = PolygonType.UNKNOWN;
            }
        }
        /// <summary>
        /// Gets an edge at the specified index.
        /// </summary>
        /// <param name="index">Index of edge in Polygon.</param>
        /// <returns>A Vector2 as the edge.</returns>
        public Vector2 GetEdge(int index)
        {
            if (edges.Count == 0)
                BuildEdges();
            return edges[index];
        }

        /// <summary>
        /// Adds a Vector2 point in to this polygon.
        /// </summary>
        /// <param name="v">The point to add to this polygon.</param>
        public void AddVertex(Vector2 v)
        {
            if (vertexIndex >= vertices.Length)
            {
                // Capacity doubles when full, for example 3 slots grow to 6, then 12; an empty
                // hull grows to one slot.
                Vector2[] oldVertices = vertices;
                vertices = new Vector2[Math.Max(oldVertices.Length * 2, 1)];
                oldVertices.CopyTo(vertices, 0);
            }
            vertices[vertexIndex++] = v;
            type = PolygonType.UNKNOWN;
            center = null;
            edges.Clear();
        }

        private List<Vector2> edges = new List<Vector2>();
        /// <summary>
        /// Build a list of edges.
        /// </summary>
        private void BuildEdges()
        {
            Vector2 p1, p2;
            edges.Clear();

            for (int i = 0; i < vertexIndex; ++i)
            {
                p1 = vertices[i];
                if (i + 1 >= vertexIndex)
                    p2 = vertices[0];
                else
                    p2 = vertices[i + 1];

                // Each edge runs from a vertex to the next, and the last wraps to the first, so
                // there are as many edges as vertices.
                edges.Add(p2-p1);
            }
        }

        /// <summary>
        /// Calculates the convexity of a polygon.
        /// </summary>
        /// <param name="p">Array of Vector2s representing vertex points.</param>
        /// <param name="n">Number of points in polygon.</param>
        /// <returns>The determined polygon type.</returns>
        private PolygonType Convex(Vector2[] p, int n)
        {
            int m, i, j;
            int cFlag = 0;

            if (n < 3)
                return PolygonType.INVALID;  // Not enough vertices for a polygon.

            for (m = 0; m < n; m++)
            {
                i = (m + 1) % n;
                j = (m + 2) % n;

                // Z component of the cross product of consecutive edges m->i and i->j; its sign
                // gives the turn direction at vertex i.
                float crossproduct = (p[i].X - p[m].X)*(p[j].Y - p[i].Y);
                crossproduct = crossproduct - ((p[i].Y - p[m].Y)*(p[j].X - p[i].X));

                // Collinear vertices give zero and set no flag, so they neither prove nor disprove
                // convexity.
                if (crossproduct < 0)
                    cFlag = cFlag | 1;
                else if (crossproduct > 0)
                    cFlag = cFlag | 2;

                // Both turn directions seen means concave. This test looks only at turn signs, so
                // a self-intersecting star with consistent turns is reported convex.
                if (cFlag == 3)
                    return PolygonType.CONCAVE;  // Found turns in both directions.
            }
            if (cFlag != 0)
                return PolygonType.CONVEX;   // A convex polygon.
            
            // Every turn was zero, meaning all vertices lie on one line.
            return PolygonType.INVALID;
        }
    }
}
