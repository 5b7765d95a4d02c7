/*
 * Supplies vector formatting and the 2D math the game uses: random values and offsets, distance
 * and range tests, rectangle and polygon containment, and segment intersection. MathHelper methods
 * are static and share one Random instance.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Microsoft.WindowsMobile.DirectX;

#endregion

namespace TDBase
{
    public static class StringHelper
    {
        /// <summary>
        /// Produces text such as "x: 1 y: 2 z: 3", formatting each float with the current culture.
        /// </summary>
        public static string ToString(Vector3 vec3)
        {
            return "x: " + vec3.X + " y: " + vec3.Y + " z: " + vec3.Z;
        }
    }
    /// <summary>
    /// This class wrap all XNA functions that are used in TD (math functions)
    /// </summary>
    public static class MathHelper
    {
        static Random RandomNumberGenerator = new Random();
        /// <summary>
        /// Uniform value in [0, 1).
        /// </summary>
        public static float RandomNo()
        {
            return (float)RandomNumberGenerator.NextDouble();
        }

        /// <summary>
        /// Give a random vector within a square area
        /// </summary>
        public static Vector2 RandomOffset2D(float spraysize)
        {
            // A zero size returns Vector2.Empty without drawing random numbers; otherwise each
            // component is 2r - 1 scaled by spraysize, in [-spraysize, spraysize): r 0.75 and
            // spraysize 10 give 5.
            if (spraysize == 0) return Vector2.Empty;
            return new Vector2((2.0f * (float)RandomNumberGenerator.NextDouble() - 1.0f) * spraysize, (2.0f * (float)RandomNumberGenerator.NextDouble() - 1.0f) * spraysize); 
        }

        /// <summary>
        /// Scales in place by the reciprocal of the length, so the result has length 1.
        /// </summary>
        public static void Normalize(ref Vector2 vec)
        {
            vec = vec * (1.0f / vec.Length());
        }

        public static float Dot(Vector2 vec1, Vector2 vec2)
        {
            return (vec1.X * vec2.X + vec1.Y * vec2.Y);
        }

        public static float Dist2DSquared(Vector2 a, Vector2 b)
        {
            return (a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y);
        }

        /// <summary>
        /// Compares squared distances to avoid a square root; the bound is strict, so (0,0) and
        /// (3,4) with range 5 give 25 &lt; 25, which is false.
        /// </summary>
        public static bool InRange(Vector2 a, Vector2 b, float range)
        {
            float distSquared = Dist2DSquared(a, b);
            return distSquared < range * range;
        }

        /// <summary>
        /// Bounds are inclusive and assume screen coordinates, with topleft holding the smaller X
        /// and Y.
        /// </summary>
        public static bool Within(Vector2 testpoint, Vector2 topleft, Vector2 bottomright)
        {
            // Too far left
            if (testpoint.X < topleft.X)
                return false;

            // Too far right
            if (testpoint.X > bottomright.X)
                return false;

            // Too far top
            if (testpoint.Y < topleft.Y)
                return false;

            // Too far bottom
            if (testpoint.Y > bottomright.Y)
                return false;

            return true;
        }

        public static bool Within(float testpointx, float testpointy, float left, float top, float right, float bottom)
        {
            // Too far left
            if (testpointx < left)
                return false;

            // Too far right
            if (testpointx > right)
                return false;

            // Too far top
            if (testpointy < top)
                return false;

            // Too far bottom
            if (testpointy > bottom)
                return false;

            return true;
        }

        /// <summary>
        /// Even-odd ray test: counts the polygon edges crossed by a ray from pos toward positive X,
        /// starting with the edge from the last vertex to the first; an odd count means inside.
        /// </summary>
        public static bool PointInPoly(Vector2 pos, List<Vector2> p)
        {
            // Not enough
            if (p.Count < 3)
                return false;

            // The coords we are testing
            float x = pos.X;
            float y = pos.Y;

            // Loop variables
            float x1, y1, x2, y2;
            int o = 0, k = 0;
            int l = p.Count;

            x1 = p[p.Count - 1].X;
            y1 = p[p.Count - 1].Y;

            foreach (Vector2 vec2 in p)
            {
                x2 = vec2.X;
                y2 = vec2.Y;

                // The half-open Y test counts a vertex lying on the ray once and skips horizontal
                // edges, so y1 - y2 below is never zero.
                if ((y2 <= y && y < y1) || (y1 <= y && y < y2))
                {
                    // Counts the edge only when its crossing X lies to the right of the point.
                    if (x < ((x1 - x2) * (y - y2)) / (y1 - y2) + x2)
                        o++;
                }
                x1 = x2;
                y1 = y2;

                // We test with we have covered the full string
                k++;
            } while (k < l)
                ;
            return o % 2 == 1;
        }

        /// <summary>
        /// Treats AB and CD as segments, with ua the parameter along AB and ub along CD; both in
        /// [0, 1] means they meet. Shared endpoints, or a zero a or b, return false.
        /// </summary>
        public static bool Intersect_2DLines(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy)
        {
            float a, b, c, ua, ub;

            if ((ax == cx && ay == cy) || (ax == dx && ay == dy) ||
                (bx == cx && by == cy) || (bx == dx && by == dy))
            {
                return false;
            }
            a = (ay - cy) * (dx - cx) - (ax - cx) * (dy - cy);
            b = (bx - ax) * (dy - cy) - (by - ay) * (dx - cx);
            c = (ay - cy) * (bx - ax) - (ax - cx) * (by - ay);

            if (b == 0 || a == 0)
            {
                return false;
            }
            ua = a / b;
            ub = c / b;
            return (ua <= 1 && ua >= 0 && ub <= 1 && ub >= 0);
        }
        /// Based on equation defined by Faux and Pratt, page 296
        public static Vector2 Intersect_2DLinesPoint(float ax, float ay, float bx, float by, float cx, float cy, float dx, float dy)
        {

            float a, b, c, ua, ub;
            Vector2 test;

            // for precision error checks
            if ((ax == cx && ay == cy) || (ax == dx && ay == dy)
                || (bx == cx && by == cy) || (bx == dx && by == dy))
            {
                return Vector2.Empty;
            }

            a = (ay - cy) * (dx - cx) - (ax - cx) * (dy - cy);
            b = (bx - ax) * (dy - cy) - (by - ay) * (dx - cx);
            c = (ay - cy) * (bx - ax) - (ax - cx) * (by - ay);

            // IF a==b==c==0 then lines are co-incident
            if (b == 0 || a == 0)
            {
                return Vector2.Empty; // throw away the test point
            }
            ua = a / b;
            ub = c / b;
            test = new Vector2((ax) - (bx), (ay) - (by));

            if (ua <= 1 && ua >= 0 && ub <= 1 && ub >= 0)
            {
                // Returns A + ua(B - A): for A(0,0), B(2,0), C(1,-1), D(1,1), a = 2, b = 4, c = 2,
                // so ua = ub = 0.5 and the point is (1,0).
                return new Vector2((ax), (ay)) - test * ua;
            }
            else
            {
                // Segments that do not meet return Vector2.Empty, the same value as the early
                // exits.
                return Vector2.Empty;
            }
        }
    }
}
