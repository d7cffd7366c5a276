/*
 * Integer-geometry helpers compute vector angles, distances, midlines, offsets, quadrants, slopes
 * and projected segments. GetIntersection builds LineDefinitions from two segments through
 * GetLineDefinitions. GetIntersections then intersects each later line with the first and
 * truncates the result to integer coordinates, and GetCommonPoint reduces the results to a single
 * point or null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Utilities
{
    public static class LineUtilities
    {
        /// <summary>
        /// Returns the angle in degrees, from 0 to 180, as the acos of the dot product over the
        /// product of the lengths. (0,0) is rejected because its length is zero. Example: (1,0) and
        /// (0,1) give 0/1, which is 90 degrees.
        /// </summary>
        public static double GetAngleBetweenVectors(Point vectorOne, Point vectorTwo)
        {
            if (vectorOne.IsEmpty || vectorTwo.IsEmpty)
            {
                throw new ArgumentException("Both points must have a valid length.");
            }

            var origin = new Point();
            var scalarProduct = (vectorOne.X * vectorTwo.X) + (vectorOne.Y * vectorTwo.Y);
            var vectorOneDistance = GetDistanceBetweenPoints(origin, vectorOne);
            var vectorTwoDistance = GetDistanceBetweenPoints(origin, vectorTwo);

            return Math.Acos(scalarProduct / (vectorOneDistance * vectorTwoDistance)) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Endpoints are paired by position, P1 with P1 and P2 with P2, and averaged with integer
        /// division: x values 3 and 6 give 4. Two lines running opposite ways give a crossing line
        /// rather than a middle line.
        /// </summary>
        public static LineSegment2D GetCentralizedLine(LineSegment2D line1, LineSegment2D line2)
        {
            var centralizedLine = new LineSegment2D();
            var midPoint1X = (line1.P1.X + line2.P1.X) / 2;
            var midPoint1Y = (line1.P1.Y + line2.P1.Y) / 2;
            var midPoint2X = (line1.P2.X + line2.P2.X) / 2;
            var midPoint2Y = (line1.P2.Y + line2.P2.Y) / 2;
            centralizedLine.P1 = new Point(midPoint1X, midPoint1Y);
            centralizedLine.P2 = new Point(midPoint2X, midPoint2Y);
            return centralizedLine;
        }

        public static double GetDistanceBetweenPoints(Point pointOne, Point pointTwo)
        {
            return Math.Sqrt(Math.Pow(pointOne.X - pointTwo.X, 2) + Math.Pow(pointOne.Y - pointTwo.Y, 2));
        }

        /// <summary>
        /// Needs exactly two segments and enumerates lines more than once, so the sequence must be
        /// re-enumerable. Returns null when the line intersection is null; otherwise it returns
        /// that point truncated to integers.
        /// </summary>
        public static Point? GetIntersection(IEnumerable<LineSegment2D> lines)
        {
            if (lines == null)
            {
                throw new ArgumentNullException(nameof(lines));
            }

            if (lines.Count() != 2)
            {
                throw new ArgumentException("Could not get point intersection. Line definitions are less than two.",
                    nameof(lines));
            }

            var lineDefinitions = GetLineDefinitions(lines);
            var intersections = GetIntersections(lineDefinitions);
            return intersections.Any(i => !i.HasValue)
                ? null
                : GetCommonPoint(intersections.Select(i => i!.Value));
        }

        /// <summary>
        /// The first definition is the base line, and each later one yields its intersection with
        /// it. So n lines lazily give n-1 results, and an empty input throws on First when
        /// enumerated.
        /// </summary>
        public static IEnumerable<Point?> GetIntersections(IEnumerable<ILineDefinition> lineDefinitions)
        {
            var baseLine = lineDefinitions.First();
            var secondaryLines = lineDefinitions.Skip(1);

            foreach (var line in secondaryLines)
            {
                yield return line.GetIntersection(baseLine).ToNullableIntegerPoint();
            }
        }

        public static IEnumerable<ILineDefinition> GetLineDefinitions(IEnumerable<LineSegment2D> lines)
        {
            foreach (var line in lines)
            {
                yield return new LineDefinition(line.P1, line.P2);
            }
        }

        /// <summary>
        /// Null or empty input gives null, and a single point gives itself. Otherwise Except
        /// removes every copy of the first point, so any point left differs from it and the result
        /// is null: (2,3),(2,3) gives (2,3), while (2,3),(2,4) gives null.
        /// </summary>
        public static Point? GetCommonPoint(IEnumerable<Point>? pointSet)
        {
            if (pointSet == null || !pointSet.Any())
            {
                return null;
            }

            if (pointSet.Count() == 1)
            {
                return pointSet.First();
            }

            var p1 = pointSet.First();
            var p1Collection = new List<Point>
            {
                p1
            };
            var otherPoints = pointSet.Except(p1Collection);

            foreach (var p in otherPoints)
            {
                if (p1.X != p.X || p1.Y != p.Y)
                {
                    return null;
                }
            }

            return p1;
        }

        public static Point ApplyPointOffset(Point point, Point offset)
        {
            var x = point.X + offset.X;
            var y = point.Y + offset.Y;
            return new Point(x, y);
        }

        public static LineSegment2D ApplyLineOffset(LineSegment2D line, Point offset)
        {
            var p1 = ApplyPointOffset(line.P1, offset);
            var p2 = ApplyPointOffset(line.P2, offset);
            return new LineSegment2D(p1, p2);
        }

        public static uint GetCuadrant(Point point)
        {
            return GetCuadrant(Point.Empty, point);
        }

        /// <summary>
        /// Strictly greater X and Y give 1, smaller X with greater Y gives 2, and both smaller
        /// gives 3. Everything else gives 4, including points on either axis line through the
        /// reference, so (5,0) and (-1,0) measured from the origin both give 4.
        /// </summary>
        public static uint GetCuadrant(Point referencePoint, Point point)
        {
            if (point.X > referencePoint.X && point.Y > referencePoint.Y)
            {
                return 1;
            }

            if (point.X < referencePoint.X && point.Y > referencePoint.Y)
            {
                return 2;
            }

            if (point.X < referencePoint.X && point.Y < referencePoint.Y)
            {
                return 3;
            }

            return 4;
        }

        public static double DistanceBetweenPoints(Point p1, Point p2)
        {
            var connectionLine = new LineSegment2D(p1, p2);
            return connectionLine.Length;
        }

        /// <summary>
        /// Rise over run as a double: (0,0)-(2,4) gives 2. A vertical segment gives an infinity
        /// instead of throwing.
        /// </summary>
        public static double GetSlope(LineSegment2D line)
        {
            return (line.P2.Y - line.P1.Y) / (double)(line.P2.X - line.P1.X);
        }

        /// <summary>
        /// Keeps P1 and returns a segment of roughly the given length in the direction from P1 to
        /// P2. The slope angle sets the size of each component and the direction of the segment
        /// sets its sign. Example: (0,0)-(3,4) with length 10 gives components 6 and 8, so the new
        /// P2 is (6,8).
        /// </summary>
        public static LineSegment2D GetProyectedLine(LineSegment2D line, double proyectedLineLength)
        {
            var theta = Math.Atan(GetSlope(line));
            var distanceX = Math.Abs(proyectedLineLength * Math.Cos(theta));
            var distanceY = Math.Abs(proyectedLineLength * Math.Sin(theta));

            var xChange = line.P2.X - line.P1.X > 0;
            var yChange = line.P2.Y - line.P1.Y > 0;

            if (!xChange)
            {
                distanceX = -1 * distanceX;
            }

            if (!yChange)
            {
                distanceY = -1 * distanceY;
            }

            var p2X = (int)distanceX + line.P1.X;
            var p2Y = (int)distanceY + line.P1.Y;

            return new LineSegment2D(line.P1, new Point(p2X, p2Y));
        }
    }
}
