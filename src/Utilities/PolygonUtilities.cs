using System;
using System.Collections.Generic;
using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.Core.Utilities
{
    /// <summary>
    /// Point-in-polygon test using a horizontal ray cast to the right with even-odd counting.
    /// </summary>
    public static class PolygonUtilities
    {
        // This is taken from https://www.geeksforgeeks.org/how-to-check-if-a-given-point-lies-inside-a-polygon/
        // Given three collinear points p, q, r, the function checks if
        // point q lies on line segment 'pr'
        private static bool OnSegment(PointD p, PointD q, PointD r)
        {
            if (q.X <= Math.Max(p.X, r.X)
                && q.X >= Math.Min(p.X, r.X)
                && q.Y <= Math.Max(p.Y, r.Y)
                && q.Y >= Math.Min(p.Y, r.Y))
            {
                return true;
            }

            return false;
        }

        // To find orientation of ordered triplet (p, q, r).
        // The function returns following values  
        // 0 --> p, q and r are collinear  
        // 1 --> Clockwise  
        // 2 --> Counterclockwise  
        private static int Orientation(PointD p, PointD q, PointD r)
        {
            // Sign of the cross product of pq and qr; exact zero is required for collinear, so
            // floating-point noise can hide collinearity.
            var val = (q.Y - p.Y) * (r.X - q.X) -
                      (q.X - p.X) * (r.Y - q.Y);

            if (val == 0)
            {
                return 0;
            }

            return (val > 0) ? 1 : 2;
        }

        // The function that returns true if  
        // line segment 'p1q1' and 'p2q2' intersect.  
        private static bool DoIntersect(PointD p1, PointD q1, PointD p2, PointD q2)
        {
            var o1 = Orientation(p1, q1, p2);
            var o2 = Orientation(p1, q1, q2);
            var o3 = Orientation(p2, q2, p1);
            var o4 = Orientation(p2, q2, q1);

            // General case  
            if (o1 != o2 && o3 != o4)
            {
                return true;
            }

            // Special Cases  
            // p1, q1 and p2 are collinear and  
            // p2 lies on segment p1q1  
            if (o1 == 0 && OnSegment(p1, p2, q1))
            {
                return true;
            }

            // p1, q1 and p2 are collinear and q2 lies on segment p1q1  
            if (o2 == 0 && OnSegment(p1, q2, q1))
            {
                return true;
            }

            // p2, q2 and p1 are collinear and p1 lies on segment p2q2  
            if (o3 == 0 && OnSegment(p2, p1, q2))
            {
                return true;
            }

            // p2, q2 and q1 are collinear and q1 lies on segment p2q2  
            return o4 == 0 && OnSegment(p2, q1, q2);
        }

        // Returns true if the point p lies inside the polygon[] with n vertices  
        public static bool IsPointInPolygon(List<PointD> polygon, PointD testPoint)
        {
            // Vertices are taken in order as a closed ring; the last one joins back to the first.
            int n = polygon.Count;
            // There must be at least 3 vertices in polygon[]  
            if (n < 3)
            {
                return false;
            }

            // Create a point for line segment from p to infinity  
            PointD extremePoint = new PointD {X = double.MaxValue, Y = testPoint.Y};
            int count = 0, i = 0;
            do
            {
                int next = (i + 1) % n;

                // Check if the line segment from 'p' to 
                // 'extreme' intersects with the line 
                // segment from 'polygon[i]' to 'polygon[next]' 
                if (DoIntersect(polygon[i], polygon[next], testPoint, extremePoint))
                {
                    // If the point 'p' is collinear with line 
                    // segment 'i-next', then check if it lies 
                    // on segment. If it lies, return true.
                    if (Orientation(polygon[i], testPoint, polygon[next]) == 0)
                    {
                        if (OnSegment(polygon[i], testPoint, polygon[next]))
                        {
                            return true;
                        }
                    }
                    // An edge counts only when its endpoints lie on opposite sides of the ray,
                    // so a vertex on the ray is counted once.
                    else if ((polygon[i].Y > testPoint.Y) != (polygon[next].Y > testPoint.Y))
                    {
                        count++;
                    }
                }

                i = next;
            } while (i != 0);

            // Return true if count is odd, false otherwise  
            return count % 2 == 1;
        }
    }
}
