/*
 * Models a straight line in the plane by its slope and nullable X and Y intercepts. A vertical
 * line is stored as a slope of positive infinity with only an X intercept, and a horizontal line
 * as slope zero with only a Y intercept. Instances come from two points, from the slope
 * constructor or from the axis factories, and the slope constructor fills in whichever intercept
 * is missing. Evaluation, axis and line intersection and equality all handle the vertical and
 * horizontal cases before the general formula. Every comparison is exact on doubles, with no
 * tolerance.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Interfaces;
using System;
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    public class LineDefinition : ILineDefinition, IEquatable<LineDefinition>
    {
        public double Slope { get; private set; }
        public double? YIntercept { get; private set; }
        public double? XIntercept { get; private set; }

        public bool IsVerticalLine => Slope == double.PositiveInfinity;
        public bool IsHorizontalLine => Slope == 0;
        public bool IsXAxis => IsHorizontalLine == true && YIntercept == 0;
        public bool IsYAxis => IsVerticalLine == true && XIntercept == 0;

        /// <summary>
        /// Angle of the line against the X axis (the arctangent of the slope, 90 degrees for a
        /// vertical line), in degrees when <paramref name="inDegrees"/> is set, else in radians.
        /// </summary>
        public double GetSlopeAngle(bool inDegrees)
        {
            double angle = Math.Atan(Slope);
            return inDegrees ? angle * 180.0 / Math.PI : angle;
        }

        #region Factory
        public static LineDefinition CreateHorizontalLine(double yIntercept)
        {
            return new LineDefinition(0, yIntercept, null);
        }

        public static LineDefinition CreateVerticalLine(double xIntercept)
        {
            return new LineDefinition(double.PositiveInfinity, null, xIntercept);
        }

        public static LineDefinition CreateXAxisLine()
        {
            return CreateHorizontalLine(0);
        }

        public static LineDefinition CreateYAxisLine()
        {
            return CreateVerticalLine(0);
        }
        #endregion

        public LineDefinition(Point p1, Point p2) : this(new PointD(p1.X, p1.Y), new PointD(p2.X, p2.Y))
        {
        }

        public LineDefinition(PointD p1, PointD p2)
        {
            // Exact comparison; two identical points also take this branch and give a vertical
            // line through their X.
            if (p2.X == p1.X)
            {
                Slope = double.PositiveInfinity;
            }
            else
            {
                // For example, the points (0,1) and (2,5) give a slope of (5-1)/(2-0) = 2.
                Slope = (p2.Y - p1.Y) / (p2.X - p1.X);
            }

            if (IsHorizontalLine)
            {
                YIntercept = p1.Y;
                XIntercept = null;
            }
            else if (IsVerticalLine)
            {
                XIntercept = p1.X;
                YIntercept = null;
            }
            else
            {
                // Continuing the example, the Y intercept is 1 - 2*0 = 1 and the X intercept is
                // -1/2 = -0.5.
                YIntercept = p1.Y - Slope * p1.X;
                XIntercept = -YIntercept / Slope;
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="LineDefinition"/> from a formula <c>y = slope * x + yIntercept</c>.
        /// </summary>
        /// <param name="slope">The slope of the line.</param>
        /// <param name="yIntercept">The Y intercept of the line.</param>
        /// <param name="xIntercept">The X intercept of the line.</param>
        public LineDefinition(double slope, double? yIntercept = null, double? xIntercept = null)
        {
            Slope = slope;
            YIntercept = yIntercept;
            XIntercept = xIntercept;

            // At least one intercept must be given, because the verify steps below derive a
            // missing one from the other.
            if (!YIntercept.HasValue && !XIntercept.HasValue)
            {
                throw new ArgumentException("Interception does not contain enough data. X and Y intercepts are missing.");
            }

            // The X intercept is checked first, so a non-horizontal line given only a Y intercept
            // gets its X intercept here before the Y check runs.
            VerifyXIntercept();
            VerifyYIntercept();
        }

        private void VerifyXIntercept()
        {
            if (IsHorizontalLine)
            {
                if (XIntercept != null)
                {
                    throw new InvalidOperationException("An horizontal line cannot contain any X intercept.");
                }
            }
            else if (XIntercept == null)
            {
                if (YIntercept == null)
                {
                    throw new InvalidOperationException("Interception does not contain enough data. X and Y intercepts are missing.");
                }else
                {
                    // Uses x0 = -b/m, so a slope of 2 with a Y intercept of 1 gives -0.5.
                    XIntercept = -YIntercept.Value / Slope;
                }
            }
        }

        private void VerifyYIntercept()
        {
            if (IsVerticalLine)
            {
                if (YIntercept != null)
                {
                    throw new InvalidOperationException("A vertical line cannot contain any Y intercept.");
                }
            }
            else if (YIntercept == null)
            {
                if (XIntercept == null)
                {
                    throw new InvalidOperationException("Interception does not contain enough data. X and Y intercepts are missing.");
                }else
                {
                    // Uses b = -m*x0, so a slope of 2 with an X intercept of -0.5 gives 1.
                    YIntercept = -XIntercept.Value * Slope;
                }
            }
        }

        public double GetYValue(double x)
        {
            if (IsVerticalLine)
            {
                throw new InvalidOperationException("Cannot get Y value for a vertical line.");
            }

            // Every non-vertical instance has a Y intercept after construction, so .Value is set
            // here.
            return Slope * x + YIntercept.Value;
        }

        public double GetXValue(double y)
        {
            if (IsHorizontalLine)
            {
                throw new InvalidOperationException("Cannot get X value for an horizontal line.");
            }

            // Rewrites x = (y - b)/m as y/m + x0, since x0 = -b/m; with slope 2 and X intercept
            // -0.5, y = 3 gives 1.5 - 0.5 = 1.
            return (y / Slope) + XIntercept.Value;
        }

        /// <summary>
        /// Returns null when the line has no intercept on the requested axis, so a horizontal line,
        /// the X axis included, returns null for Axis.X.
        /// </summary>
        public PointD? GetAxisIntersection(Axis axis)
        {
            if (axis == Axis.X)
            {
                if (XIntercept != null)
                {
                    return new PointD(XIntercept.Value, 0);
                }
            }
            else if (axis == Axis.Y)
            {
                if (YIntercept != null)
                {
                    return new PointD(0, YIntercept.Value);
                }
            }
            else
            {
                throw new NotImplementedException($"Axis {axis} is not supported.");
            }

            return null;
        }

        public PointD? GetIntersection(ILineDefinition secondLine)
        {
            // Coincident or parallel lines have no single crossing point, so neither yields a
            // result.
            if (IsEquivalentLine(secondLine) || IsParallelLine(secondLine))
            {
                return null;
            }

            double x;
            if (IsVerticalLine)
            {
                x = XIntercept.Value;
            }
            else if (secondLine.IsVerticalLine)
            {
                x = secondLine.XIntercept.Value;
            }
            else
            {
                // Both lines are non-vertical, so setting m1*x + b1 = m2*x + b2 gives the
                // crossing; y = 2x + 1 and y = -x + 4 give x = (4-1)/(2+1) = 1.
                x = (secondLine.YIntercept.Value - YIntercept.Value) / (Slope - secondLine.Slope);
            }

            double y;
            if (IsHorizontalLine)
            {
                y = YIntercept.Value;
            }
            else if (secondLine.IsHorizontalLine)
            {
                y = secondLine.YIntercept.Value;
            }
            else if (IsVerticalLine)
            {
                // This line is vertical, so y must come from the other line's formula at the
                // shared x.
                y = (secondLine.Slope * x) + secondLine.YIntercept.Value;
            }
            else
            {
                // In the example, y = 2*1 + 1 = 3, giving the point (1,3).
                y = (Slope * x) + YIntercept.Value;
            }

            return new PointD(x, y);
        }

        public bool IsEquivalentLine(ILineDefinition comparableLine)
        {
            if (IsHorizontalLine)
            {
                return comparableLine.IsHorizontalLine && HasSameYIntercept(comparableLine);
            }
            else if (IsVerticalLine)
            {
                return comparableLine.IsVerticalLine && HasSameXIntercept(comparableLine);
            }

            // Nullable equality compares the values, so the slope and the intercept must match
            // exactly.
            return comparableLine.Slope == Slope && HasSameYIntercept(comparableLine);
        }

        public bool IsParallelLine(ILineDefinition comparableLine)
        {
            if (IsHorizontalLine)
            {
                return comparableLine.IsHorizontalLine;
            }
            else if (IsVerticalLine)
            {
                return comparableLine.IsVerticalLine;
            }

            // In the general case, a line with the same slope and the same Y intercept counts as
            // equivalent rather than parallel. The horizontal and vertical branches above return
            // true for the same line as well.
            return comparableLine.Slope == Slope && !HasSameYIntercept(comparableLine);
        }

        private bool HasSameYIntercept(ILineDefinition comparableLine)
        {
            // Two null intercepts compare as equal.
            return comparableLine.YIntercept == YIntercept;
        }

        private bool HasSameXIntercept(ILineDefinition comparableLine)
        {
            return comparableLine.XIntercept == XIntercept;
        }

        public bool Equals(LineDefinition comparableLine)
        {
            // Equality uses IsEquivalentLine, so it has the same exact, case-by-case rules.
            return comparableLine != null && IsEquivalentLine(comparableLine);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LineDefinition);
        }

        public override int GetHashCode()
        {
            // Equivalent lines share their slope and Y intercept, so their hashes agree; vertical
            // lines that differ only in their X intercept get the same hash.
            return HashCode.Combine(Slope, YIntercept);
        }
    }
}
