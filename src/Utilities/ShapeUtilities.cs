/*
 * Rounds circle centres and radii to a given number of decimals, either for one circle or lazily
 * over a sequence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV.Structure;

namespace GALMEZA.Vision.Core.Utilities
{
    public class ShapeUtilities
    {
        public static IEnumerable<CircleF> ApplyRound(IEnumerable<CircleF> circles, int decimals)
        {
            foreach (CircleF circle in circles)
                yield return ApplyRound(circle, decimals);
        }

        public static CircleF ApplyRound(CircleF circle, int decimals)
        {
            // Rounding goes through double and back to float, so 1.23456 with 2 decimals becomes
            // 1.23 stored as the nearest float.
            float center_x = (float)Math.Round(circle.Center.X, decimals);
            float center_y = (float)Math.Round(circle.Center.Y, decimals);
            float radius = (float)Math.Round(circle.Radius, decimals);

            return new CircleF(new PointF(center_x, center_y), radius);
        }
    }
}
