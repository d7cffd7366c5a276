/*
 * Computes how far each side of a rotated rectangular ROI may move before its edges meet the lines
 * of a containing box, and returns the ROI's corner box with those distances applied as margins.
 * GetRotatedMaxLimits asks GetDistance once for each of the four sides. GetDistance follows the
 * edges that GeometryUtilities reports as orthogonal to that side, intersects them with every line
 * of the containing box, and keeps the nearest signed crossing. IsIntermidatePoint sets the sign
 * by testing whether a crossing lies between an edge's two corners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities.ROI
{
    /// <summary>
    /// Rectangle Rotation Utilities.
    /// </summary>
    public static class RectangleRotationUtilities
    {
        /// <summary>
        /// Gets the rotated maximum limit distances.
        /// </summary>
        /// <param name="rotatedDefinition">The rotated definition.</param>
        /// <param name="limits">The limits.</param>
        /// <param name="roundingDecimals">Number of decimals to be rounded.</param>
        /// <returns>
        /// The re calculated limits distance.
        /// </returns>
        public static BoundingBox GetRotatedMaxLimits(RectangularRoiDefinition rotatedDefinition, IBox limits, int roundingDecimals = 5)
        {
            // The limits are wrapped in a BoundingBox with zero margin so that they can supply the
            // line definitions that GetDistance intersects.
            var limitsBb = new BoundingBox(limits, 0);
            var boxLinesDefinitions = rotatedDefinition.GetRotatedLineDefinitions();

            var topLimit = GetDistance(boxLinesDefinitions, limitsBb, RectangularSide.Top);
            var leftLimit = GetDistance(boxLinesDefinitions, limitsBb, RectangularSide.Left);
            var rightlimit = GetDistance(boxLinesDefinitions, limitsBb, RectangularSide.Right);
            var bottomlimit = GetDistance(boxLinesDefinitions, limitsBb, RectangularSide.Bottom);

            // Rounding trims floating-point noise left by the line intersections before the
            // distances are applied as margins.
            var distanceLimits = new BoundingBox
            {
                Top = Math.Round(topLimit, roundingDecimals),
                Left = Math.Round(leftLimit, roundingDecimals),
                Right = Math.Round(rightlimit, roundingDecimals),
                Bottom = Math.Round(bottomlimit, roundingDecimals),
            };

            var rotatedLimits = new BoundingBox(
                rotatedDefinition.TopLeft,
                rotatedDefinition.BottomRight);

            // Each side's distance is applied through AddMargin to the box spanned by the rotated
            // TopLeft and BottomRight corners.
            rotatedLimits.AddMargin(distanceLimits);

            return rotatedLimits;
        }

        /// <summary>
        /// Returns the signed distance from the given side to the nearest limit line, measured
        /// along the ROI edges orthogonal to that side; a negative result means a limit line
        /// crosses such an edge between its corners.
        /// </summary>
        private static double GetDistance(
            BoxLineDefinitions rotatedDefinition, 
            BoundingBox limits, 
            RectangularSide side)
        {
            var exteriorSides = new List<double>();
            foreach (var ortogonalSide in GeometryUtilities.GetOrtogonalSide(side))
            {
                var ortogonalLineDef = rotatedDefinition.GetLineDefinition(ortogonalSide);
                var oppositeSide = GeometryUtilities.GetOppositeSide(side);

                // These two points are the corners at either end of the orthogonal edge: one on
                // the side being measured and one on the opposite side.
                var sideIntersection = ortogonalLineDef.GetIntersection(rotatedDefinition.GetLineDefinition(side)).Value;
                var oppositeSideIntersection = ortogonalLineDef.GetIntersection(rotatedDefinition.GetLineDefinition(oppositeSide)).Value;
                var intersections = new List<double>();
                foreach (RectangularSide limitSide in Enum.GetValues(typeof(RectangularSide)))
                {
                    var rotatedLinesIntersection =
                        limits.GetLineDefinition(limitSide).GetIntersection(ortogonalLineDef);

                    if (rotatedLinesIntersection == null)
                    {
                        continue;
                    }

                    var distance = GeometryUtilities.GetDistanceBetweenPoints(sideIntersection, rotatedLinesIntersection.Value);

                    var farPointDistance = GeometryUtilities.GetDistanceBetweenPoints(oppositeSideIntersection, rotatedLinesIntersection.Value);
                    // A crossing that lies nearer the opposite corner is behind the ROI with
                    // respect to this side, so it cannot bound movement in that direction.
                    if (farPointDistance < distance)
                    {
                        continue;
                    }

                    // A crossing between the two corners means this limit line already cuts the
                    // edge, so its distance is made negative and wins the Min below.
                    var isIntermidatePoint = IsIntermidatePoint(sideIntersection, oppositeSideIntersection, rotatedLinesIntersection.Value);
                    if (isIntermidatePoint)
                    {
                        distance = -distance;
                    }

                    intersections.Add(distance);
                }

                // Across all limit lines, the smallest signed distance on this edge is the first
                // one reached.
                exteriorSides.Add(intersections.Min());
            }

            if (exteriorSides.Count == 0)
            {
                throw new InvalidOperationException($"Could not get the rotated limits for the side {side}");
            }

            // Across the orthogonal edges, the smaller value wins, because the rotated side meets
            // a limit first along whichever edge reaches it sooner.
            return exteriorSides.Min();
        }

        /// <summary>
        /// Checks if the intersection point is comming before the side to check.
        /// </summary>
        /// <param name="pointOne">The point one.</param>
        /// <param name="pointTwo">The point two.</param>
        /// <param name="pointToVerify">The point to verify.</param>
        /// <returns></returns>
        public static bool IsIntermidatePoint(PointD pointOne, PointD pointTwo, PointD pointToVerify)
        {
            // This is an inclusive test against the axis-aligned box spanned by the two points;
            // for example, with (0,0) and (10,4), the point (5,2) passes and (5,5) fails on Y.
            var xPoints = new List<double> { pointOne.X, pointTwo.X };
            var yPoints = new List<double> { pointOne.Y, pointTwo.Y };
            return pointToVerify.X >= xPoints.Min() && pointToVerify.X <= xPoints.Max()
                && pointToVerify.Y >= yPoints.Min() && pointToVerify.Y <= yPoints.Max();
        }
    }
}
