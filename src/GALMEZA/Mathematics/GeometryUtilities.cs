/*
 * Static helpers for plane geometry in degrees and radians: averaging lines, point-in-polygon
 * tests, rotating and enclosing boxes, measuring angles, and finding how far a box or an annulus
 * arc can turn and still stay inside a limiting box. The rotation checks run IsValidRotation
 * through GetEnclosingBoxCopy, GetRotatedPoints and GetRotatedPoint, then GetEnclosingRectangle,
 * and test the result with BoundingBox.Contains against the limits. The arc checks run GetValidArc
 * through IsValidArc and GetAnnulusEnclosingBoxCopy in the same way. Most degree inputs are first
 * brought into [0, 360] by GetFormattedAngleTo360. The class keeps no mutable state, so its
 * methods can be called in any order.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using ROI = GALMEZA.Vision.Core.Utilities.ROI;

namespace GALMEZA.Mathematics
{
    public static partial class GeometryUtilities
    {
        /// <summary>
        /// One full turn in degrees. Its half, 180, is also the factor in every degree/radian
        /// conversion below.
        /// </summary>
        public static readonly int CircleCycleInDegrees = 360;
        public static readonly int HalfCircleCycleInDegrees = CircleCycleInDegrees / 2;

        #region Lines

        /// <summary>
        /// Merges several lines into one. Mixing vertical and horizontal lines throws. Vertical
        /// lines mixed with sloped ones are averaged by angle and X intercept. Only vertical lines
        /// give a vertical line at their mean X intercept. Only horizontal lines give a horizontal
        /// line at their mean Y intercept. Every other mix, including horizontal with sloped lines,
        /// averages slope and Y intercept directly.
        /// </summary>
        public static LineDefinition GetAverageSimilarLine(IEnumerable<LineDefinition> definitions)
        {
            if (definitions == null)
                throw new ArgumentNullException(nameof(definitions));

            if (!definitions.Any())
                throw new ArgumentException("Line definitions count must be greater than 0.", nameof(definitions));

            // A single line is returned as the same instance, not a copy.
            if (definitions.Count() == 1)
                return definitions.First();

            int vertical = definitions.Count(d => d.IsVerticalLine);
            int horizontal = definitions.Count(d => d.IsHorizontalLine);
            int normal = definitions.Count() - vertical - horizontal;

            if (vertical > 0)
            {
                if (horizontal > 0)
                    throw new ArgumentException("Could not get the average value of the found lines. At least one line is vertical and another is horizontal.", nameof(definitions));

                if (normal > 0)
                {
                    // Slopes become angles in [0, pi), with a negative slope mapped to pi + atan,
                    // before averaging. Slopes 1 and -1 give pi/4 and 3pi/4, whose mean pi/2
                    // yields a near-vertical slope (about 1.6e16). A plain slope average would
                    // give 0, a horizontal line.
                    double slope = Math.Tan(definitions.Average(d => d.Slope < 0 ? Math.PI + Math.Atan(d.Slope) : Math.Atan(d.Slope)));
                    // This averages XIntercept over the sloped lines as well as the vertical ones.
                    // It is passed as the third constructor argument, and the second is left at
                    // its default.
                    double? intercept = definitions.Average(d => d.XIntercept.Value);
                    return new LineDefinition(slope, default, intercept);
                }
                else
                    return LineDefinition.CreateVerticalLine(definitions.Average(d => d.XIntercept.Value));
            }
            else if (horizontal > 0 && normal == 0)
                return LineDefinition.CreateHorizontalLine(definitions.Average(d => d.YIntercept.Value));
            // The same case handles all sloped lines and a mix of horizontal and sloped lines.
            return new LineDefinition(definitions.Average(d => d.Slope), definitions.Average(d => d.YIntercept.Value));
        }

        #endregion Lines

        #region Point in polygon

        /// <summary>
        /// Adapted from https://www.geeksforgeeks.org/how-to-check-if-a-given-point-lies-inside-a-polygon/
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="testPoint"></param>
        /// <returns></returns>
        public static bool IsPointInPolygon(List<PointD> polygon, PointD testPoint)
        {
            // Fewer than three vertices cannot enclose an area, so the point is reported as
            // outside.
            if (polygon.Count < 3)
                return false;

            // A horizontal ray from the test point toward +X stands in for an infinite ray. The
            // crossings of this ray are counted.
            var extreme = new PointD(double.MaxValue, testPoint.Y);
            int count = 0, i = 0;
            do
            {
                // The modulo wraps the last vertex back to the first, so the closing edge is
                // tested too. The loop ends when next returns to 0.
                int next = (i + 1) % polygon.Count;

                // Check if the line segment from 'p' to 'q' intersects
                // with the line segment from 'testPoint' to 'extreme'
                if (DoIntersect(polygon[i], polygon[next], testPoint, extreme))
                {
                    // If the point 'p' is collinear with line
                    // segment 'testPoint-extreme', then check
                    // if it lies on segment. If it lies, return true.
                    if (Orientation(polygon[i], testPoint, polygon[next]) == 0)
                    {
                        // A point lying on an edge counts as inside. A collinear point beyond the
                        // edge adds nothing to the count.
                        if (OnSegment(polygon[i], testPoint, polygon[next]))
                            return true;
                    }
                    // An edge counts only when its endpoints lie on opposite sides of the ray, so
                    // a vertex on the ray is counted once; an odd total means the point is inside.
                    else if ((polygon[i].Y > testPoint.Y) != (polygon[next].Y > testPoint.Y))
                        count++;
                }

                i = next;

            } while (i != 0);

            // Return true if count is odd, false otherwise
            return (count % 2 == 1);
        }

        /// <summary>
        /// Tests whether q lies inside the axis-aligned box spanned by p and r, bounds included.
        /// This equals "on segment pr" only when the three points are already known to be
        /// collinear, which every caller checks first.
        /// </summary>
        private static bool OnSegment(PointD p, PointD q, PointD r)
        {
            if (q.X <= Math.Max(p.X, r.X) &&
                q.X >= Math.Min(p.X, r.X) &&
                q.Y <= Math.Max(p.Y, r.Y) &&
                q.Y >= Math.Min(p.Y, r.Y))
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
            // See https://www.geeksforgeeks.org/orientation-3-ordered-points/  
            // for details of below formula.  
            double val = (q.Y - p.Y) * (r.X - q.X) - (q.X - p.X) * (r.Y - q.Y);

            // The test is exact, so points that are collinear up to rounding error count as a
            // turn. For example, p=(0,0), q=(1,0), r=(1,1) gives val = 0*0 - 1*1 = -1, so the
            // result is 2.
            if (val == 0) return 0;  // collinear  

            return (val > 0) ? 1 : 2; // clock or counterclock wise  
        }

        // The function that returns true if line segments 'p1q1' and 'p2q2' intersect  
        private static bool DoIntersect(PointD p1, PointD q1, PointD p2, PointD q2)
        {
            // Find the four orientations needed for general and  
            // special cases  
            int o1 = Orientation(p1, q1, p2);
            // If an endpoint of one segment touches the other segment, the special cases below
            // report an intersection.
            int o2 = Orientation(p1, q1, q2);
            int o3 = Orientation(p2, q2, p1);
            int o4 = Orientation(p2, q2, q1);

            // General case  
            if (o1 != o2 && o3 != o4) return true;

            // Special Cases  
            // p1, q1 and p2 are collinear and p2 lies on segment p1q1  
            if (o1 == 0 && OnSegment(p1, p2, q1)) return true;

            // p1, q1 and q2 are collinear and q2 lies on segment p1q1  
            if (o2 == 0 && OnSegment(p1, q2, q1)) return true;

            // p2, q2 and p1 are collinear and p1 lies on segment p2q2  
            if (o3 == 0 && OnSegment(p2, p1, q2)) return true;

            // p2, q2 and q1 are collinear and q1 lies on segment p2q2  
            if (o4 == 0 && OnSegment(p2, q1, q2)) return true;

            return false; // Doesn't fall in any of the above cases  
        }

        #endregion Point in polygon

        #region Specifics

        /// <summary>
        /// Returns a new two-element list of the sides perpendicular to the given side. A side
        /// outside the four listed throws NotImplementedException.
        /// </summary>
        public static IEnumerable<RectangularSide> GetOrtogonalSide(RectangularSide side)
        {
            switch (side)
            {
                case RectangularSide.Top:
                case RectangularSide.Bottom:
                    return new List<RectangularSide> { RectangularSide.Left, RectangularSide.Right };
                case RectangularSide.Left:
                case RectangularSide.Right:
                    return new List<RectangularSide> { RectangularSide.Top, RectangularSide.Bottom };
                default:
                    throw new NotImplementedException($"Rectangular side {side} is not implemented.");
            }
        }

        /// <summary>
        /// Maps each side to the side across from it. Any other value throws
        /// NotImplementedException.
        /// </summary>
        public static RectangularSide GetOppositeSide(RectangularSide side)
        {
            switch (side)
            {
                case RectangularSide.Top:
                    return RectangularSide.Bottom;
                case RectangularSide.Bottom:
                    return RectangularSide.Top;
                case RectangularSide.Left:
                    return RectangularSide.Right;
                case RectangularSide.Right:
                    return RectangularSide.Left;
                default:
                    throw new NotImplementedException($"Rectangular side {side} is not implemented.");
            }
        }

        /// <summary>
        /// Takes the smallest Top and Left and the largest Right and Bottom, so Top is treated as
        /// the lesser Y. The sequence is enumerated four times. An empty sequence makes Min throw
        /// InvalidOperationException.
        /// </summary>
        public static IBox GetEnclosingBoxCopy(IEnumerable<IBox> boxes)
        {
            double top = boxes.Select(b => b.Top).Min();
            double left = boxes.Select(b => b.Left).Min();
            double right = boxes.Select(b => b.Right).Max();
            double bottom = boxes.Select(b => b.Bottom).Max();

            return new BoundingBox(top, left, right, bottom, 0);
        }

        /// <summary>
        /// Applies the angle resize to a new AnnulusRoiDefinition built from the annulus rather
        /// than to the argument. It then returns the box enclosing that resized arc, without its
        /// center, widened by the margin.
        /// </summary>
        public static IBox GetAnnulusEnclosingBoxCopy(IAnnulusRoi annulus, AnnulusAngleResizeModel resizeModel, double margin)
        {
            if (annulus is null)
                throw new ArgumentNullException(nameof(annulus));

            AnnulusRoiDefinition clone = new AnnulusRoiDefinition(annulus);

            // Resize the annulus
            ROI.AnnulusResizeUtilities.ResizeAngle(clone, resizeModel);

            return new BoundingBox(clone.ToAnnulusEnclosingBox(includeCenter: false), margin);
        }

        /// <summary>
        /// Returns an axis-aligned box that covers the box. An explicit rotation takes priority
        /// over the box's own Rotation. A rotatable box whose Rotation is a nonzero non-multiple of
        /// 360 uses its own enclosing box. Anything else is copied as is.
        /// </summary>
        public static IBox GetEnclosingBoxCopy(IBox box, double? explicitRotation = null)
        {
            if (box is null)
                throw new ArgumentNullException(nameof(box));

            // Use explicit rotation if provided
            if (explicitRotation.HasValue)
            {
                // ToList materializes the lazy rotated points once. GetEnclosingRectangle
                // enumerates its input four times and would otherwise rotate the corners four
                // times.
                BoundingBox resultBox = new BoundingBox(GetEnclosingRectangle(GetRotatedPoints(box, explicitRotation.Value).ToList()), 0);
                // The parent is copied only when it exists. The implicit-rotation branch below
                // sets it even when it is null.
                IBox parent = box.GetParent();
                if (parent != null)
                    resultBox.SetParent(parent);
                return resultBox;
            }

            // Otherwise, use implicit rotation (if the box is rotatable)
            else if (box is IRotatableBox rotatableBox && rotatableBox.Rotation % CircleCycleInDegrees != 0)
            {
                BoundingBox box2 = new BoundingBox(rotatableBox.ToEnclosingBox(), 0);
                box2.SetParent(rotatableBox.GetParent());
                return box2;
            }
            // Otherwise, return a copy of the box
            return new BoundingBox(box, 0);
        }

        /// <summary>
        /// Gets a list of the box corners rotated by the specified angle.
        /// </summary>
        /// <param name="box"></param>
        /// <param name="rotation">Rotation in degrees [0 ~ 360].</param>
        /// <returns></returns>
        public static IEnumerable<PointD> GetRotatedPoints(IBox box, double rotation)
        {
            // Rotates the four corners about the box's center.
            List<PointD> corners = ROI.BoxUtilities.GetAllPoints(box);

            // Calculate the center of the box
            double centerX = (box.Left + box.Right) / 2;
            double centerY = (box.Top + box.Bottom) / 2;

            // The angle is normalized to [0, 360] and converted to radians. For example, -90
            // becomes 270, then 3pi/2.
            rotation = GetFormattedAngleTo360(rotation) * Math.PI / HalfCircleCycleInDegrees;

            PointD origin = new PointD(centerX, centerY);
            return GetRotatedPoints(corners, rotation, origin);
        }

        /// <summary>
        /// Returns the axis-aligned rectangle from the minimum X and Y to the maximum X and Y.
        /// Points (1,5), (4,2) and (3,7) give top-left (1,2) and size 3x5. An empty input throws
        /// from Min.
        /// </summary>
        public static RectD GetEnclosingRectangle(this IEnumerable<PointD> floatPoints)
        {
            IEnumerable<double> xs = floatPoints.Select(p => p.X);
            IEnumerable<double> ys = floatPoints.Select(p => p.Y);
            PointD topLeft = new PointD(xs.Min(), ys.Min());
            PointD bottomRight = new PointD(xs.Max(), ys.Max());
            SizeD size = new SizeD(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            return new RectD(topLeft, size);
        }

        /// <summary>
        /// Lazy iterator: nothing is rotated until the result is enumerated. A null or empty input
        /// yields no points. Without an origin, rotation is about (0,0).
        /// </summary>
        public static IEnumerable<PointD> GetRotatedPoints(this IEnumerable<PointD> rotatablePoints, double rotationInRadians, PointD? rotationOrigin = null)
        {
            if (rotatablePoints != null && rotatablePoints.Any())
            {
                foreach (PointD point in rotatablePoints)
                    yield return GetRotatedPoint(point, rotationInRadians, rotationOrigin);
            }
        }

        /// <summary>
        /// PointD is a struct, so shifting rotatablePoint changes only this method's copy. The
        /// caller's point is untouched. The point is moved so the origin is at zero, rotated by the
        /// standard matrix, and moved back. For example, (1,0) turned by pi/2 about (0,0) gives
        /// about (0,1).
        /// </summary>
        public static PointD GetRotatedPoint(this PointD rotatablePoint, double rotationInRadians, PointD? rotationOrigin = null)
        {
            PointD origin = rotationOrigin.GetValueOrDefault();

            // Translate origin (optional)
            rotatablePoint.X -= origin.X;
            rotatablePoint.Y -= origin.Y;

            double xnew = rotatablePoint.X * Math.Cos(rotationInRadians) - rotatablePoint.Y * Math.Sin(rotationInRadians);
            double ynew = rotatablePoint.X * Math.Sin(rotationInRadians) + rotatablePoint.Y * Math.Cos(rotationInRadians);

            xnew += origin.X;
            ynew += origin.Y;

            return new PointD(xnew, ynew);
        }

        /// <summary>
        /// Y is subtracted, so positive angles go toward smaller Y. Center (0,0), radius 10 and
        /// angle 90 degrees give about (0,-10). The X is about 6e-16, not exactly 0.
        /// </summary>
        public static PointD GetCirclePoint(PointD center, double radius, double angle, bool isDegreesAngle = true)
        {
            double radians = isDegreesAngle ? ToRadians(angle) : angle;
            return new PointD
            {
                X = center.X + (radius * Math.Cos(radians)),
                Y = center.Y - (radius * Math.Sin(radians))
            };
        }

        /// <summary>
        /// Returns the angle at center from the direction of end to the direction of start, as a
        /// difference of two Atan2 values. The result is not normalized, so it falls in (-360, 360)
        /// degrees. Start (1,0), end (0,1) and center (0,0) give 0 - 90 = -90. Any two coincident
        /// points give 0.
        /// </summary>
        public static double GetAngle(PointD start, PointD end, PointD center, bool resultInDegrees = true)
        {
            if (start.Equals(end) || start.Equals(center) || center.Equals(end))
                return 0.0;

            double angle = Math.Atan2(start.Y - center.Y, start.X - center.X) - Math.Atan2(end.Y - center.Y, end.X - center.X);
            if (resultInDegrees)
                return ToDegrees(angle);
            return angle;
        }

        /// <summary>
        /// Same computation as the PointD overload, with integer coordinate differences converted
        /// to double by Atan2.
        /// </summary>
        public static double GetAngle(System.Drawing.Point start, System.Drawing.Point end, System.Drawing.Point center, bool resultInDegrees = true)
        {
            if (start.Equals(end) || start.Equals(center) || center.Equals(end))
                return 0.0;

            double angle = Math.Atan2(start.Y - center.Y, start.X - center.X) - Math.Atan2(end.Y - center.Y, end.X - center.X);
            if (resultInDegrees)
                return ToDegrees(angle);
            return angle;
        }

        /// <summary>
        /// Direction from source to destination. The private overload takes the Y difference first.
        /// </summary>
        public static double GetAngle(PointD source, PointD destination, bool resultInDegrees = true, bool forcePositive = true)
        {
            return GetAngle(destination.Y - source.Y, destination.X - source.X, resultInDegrees, forcePositive);
        }

        /// <summary>
        /// Negating the Y difference makes smaller Y count as upward. Source (0,0) and destination
        /// (0,-1) give 90 degrees here, but 270 from GetAngle.
        /// </summary>
        public static double GetAngleOnYaxisInverted(PointD source, PointD destination, bool resultInDegrees = true, bool forcePositive = true)
        {
            return GetAngle(-(destination.Y - source.Y), destination.X - source.X, resultInDegrees, forcePositive);
        }

        private static double GetAngle(double ydiff, double xdiff, bool resultInDegrees = true, bool forcePositive = true)
        {
            // The argument order is swapped for GetPositiveAngle, which takes X first. Without
            // forcePositive, the result is Atan2's (-pi, pi].
            double theta = forcePositive ? GetPositiveAngle(xdiff, ydiff) : Math.Atan2(ydiff, xdiff);
            if (!resultInDegrees)
                return theta;
            return ToDegrees(theta);
        }

        private static double GetPositiveAngle(double xdiff, double ydiff)
        {
            // Builds a result in [0, 2*pi) from the first-quadrant angle by quadrant; a zero
            // difference goes with the half-axis it lies on, so (-1, 0) gives pi and (0, -1) 3*pi/2.
            double theta = Math.Atan2(Math.Abs(ydiff), Math.Abs(xdiff));
            // Worked cases: (x=1, y=1) stays pi/4. (-1, 1) gives pi/2 - pi/4 + pi/2 = 3pi/4. (1,
            // -1) gives pi/2 - pi/4 + 3pi/2 = 7pi/4. (0, 0) matches no branch and returns 0.
            if (ydiff > 0 && xdiff > 0)
            {
                // Do not change
            }
            else if (ydiff >= 0 && xdiff < 0)
            {
                // First move up, from x-axis to y-axis
                // Then move down, from y-axis to x-axis
                theta = (Math.PI / 2) - theta + (Math.PI / 2);
            }
            else if (ydiff < 0 && xdiff <= 0)
            {
                // Just add 180 degrees
                theta += Math.PI;
            }
            else if (ydiff < 0 && xdiff > 0)
            {
                // First move up, from x-axis to y-axis
                // Then move down, from y-axis to x-axis
                // As the result is negative, we rotate backward
                theta = (Math.PI / 2) - theta + (3 * Math.PI / 2);
            }
            return theta;
        }

        #endregion Specifics

        #region Rotation

        /// <summary>
        /// Returns newAngle if the whole resize fits inside the limits. Otherwise it steps one
        /// degree at a time from the current angle along the shorter way to newAngle and returns
        /// the last angle whose next step still fits. The current angle itself is never tested. If
        /// the first step already fails, the current angle is returned.
        /// </summary>
        public static double GetValidArc(IAnnulusRoi annulus, AnnulusAngleResizeModel resizeModel, IBox limits, double boxMargin = 0)
        {
            RotationOrientation orientation = RotationOrientation.CounterClockwise;

            double newAngle = GetFormattedAngleTo360(resizeModel.NewAngle);
            double currentAngle = GetFormattedAngleTo360(annulus.GetAngle(resizeModel.SelectedAngle));

            if (newAngle == currentAngle)
                return currentAngle;

            // The shorter way is measured counterclockwise as increasing degrees. For example,
            // current 350 and new 10 unwrap to 370, a delta of 20, so the steps go upward.
            var rotationData = GetRotationData(currentAngle, newAngle, orientation);
            RotationOrientation shorterDirection = rotationData.direction;
            int maximum = rotationData.delta;

            if (IsValidArc(annulus, resizeModel, limits, boxMargin))
                return newAngle;

            double angle = currentAngle;
            bool stepsBackward = !(shorterDirection == orientation);
            for (int i = 0; i < maximum; i++)
            {
                angle = currentAngle + (stepsBackward ? -i : i);
                // Each iteration tests the angle one step past the current candidate. Current 350
                // with 355 failing breaks at i=4, and the method returns 354.
                AnnulusAngleResizeModel resizeModelCopy = new AnnulusAngleResizeModel(resizeModel.SelectedAngle, angle + (stepsBackward ? -1 : +1));
                if (!IsValidArc(annulus, resizeModelCopy, limits, boxMargin))
                    break;
            }

            // A value stepped past 360 is brought back. For example, 361 becomes 1, while exactly
            // 360 stays 360.
            return GetFormattedAngleTo360(angle);
        }

        /// <summary>
        /// The arc is valid when the enclosing box of the resized annulus, margin included, lies
        /// within the limits.
        /// </summary>
        public static bool IsValidArc(IAnnulusRoi annulus, AnnulusAngleResizeModel resizeModel, IBox limits, double margin)
        {
            IBox enclosingBox = GetAnnulusEnclosingBoxCopy(annulus, resizeModel, margin);
            return new BoundingBox(limits, 0).Contains(enclosingBox, true);
        }

        /// <summary>
        /// A zero delta after normalization, including 360, only checks the start rotation.
        /// Otherwise the delta is valid when the largest reachable delta is at least as big.
        /// </summary>
        public static bool IsValidRotationDeltaRange(IBox rectangle, IBox limits, int rotationStartInDegrees, int deltaInDegrees, RotationOrientation orientation, RotationOrientation positiveDirection)
        {
            deltaInDegrees = (int)GetFormattedAngleTo360(deltaInDegrees);
            rotationStartInDegrees = (int)GetFormattedAngleTo360(rotationStartInDegrees);

            if (deltaInDegrees == 0)
                return IsValidRotation(rectangle, limits, rotationStartInDegrees);

            return deltaInDegrees <= GetValidRotationDelta(rectangle, limits, rotationStartInDegrees, deltaInDegrees, orientation, positiveDirection);
        }

        /// <summary>
        /// Walks one degree at a time from the start, with i=0 testing the start itself. It returns
        /// the last fully valid step count. Start 10 and delta 30 in the positive direction, with
        /// 15 failing, return 4. A return of 0 means either that the start is invalid or that only
        /// the start fits.
        /// </summary>
        public static int GetValidRotationDelta(IBox rectangle, IBox limits, int rotationStartInDegrees, int deltaInDegrees, RotationOrientation orientation, RotationOrientation positiveDirection)
        {
            deltaInDegrees = (int)GetFormattedAngleTo360(deltaInDegrees);
            rotationStartInDegrees = (int)GetFormattedAngleTo360(rotationStartInDegrees);

            if (deltaInDegrees == 0)
                return 0;

            // At most 180 steps are tested. If all of them pass, a delta above 180 is returned
            // whole.
            int maximum = deltaInDegrees > HalfCircleCycleInDegrees ? HalfCircleCycleInDegrees : deltaInDegrees;
            for (int i = 0; i <= maximum; i++)
            {
                // Turning against positiveDirection subtracts degrees. A start of 0 then gives -1,
                // -2, …, which GetRotatedPoints normalizes.
                int signedStep = (orientation == positiveDirection ? i : -i);
                if (!IsValidRotation(rectangle, limits, rotationStartInDegrees + signedStep))
                {
                    if (i <= 0)
                        return 0;
                    else
                        return i - 1;
                }
            }
            return deltaInDegrees;
        }

        public static bool IsValidRotation(IBox rectangle, IBox limits, int rotationInDegrees)
        {
            // The int becomes a non-null double?, so the explicit-rotation path is always taken
            // and the box's own Rotation is ignored.
            IBox enclosingRectangle = GetEnclosingBoxCopy(rectangle, rotationInDegrees);
            return new BoundingBox(limits, 0).Contains(enclosingRectangle, true);
        }

        private static (RotationOrientation direction, int delta) GetRotationData(double thetaStart, double thetaEnd, RotationOrientation positiveDirection)
        {
            // Unwraps the end above the start, so the delta lies in [0, 360) for normalized
            // inputs.
            while (thetaEnd < thetaStart)
                thetaEnd += CircleCycleInDegrees;
            double rotationDelta = thetaEnd - thetaStart;

            return GetRotationData(rotationDelta, positiveDirection);
        }

        /// <summary>
        /// A delta over 180 is shorter the other way. For example, 270 gives the opposite
        /// orientation and 90. Exactly 180 keeps positiveDirection. The delta is truncated to an
        /// int.
        /// </summary>
        public static (RotationOrientation direction, int delta) GetRotationData(double rotationDelta, RotationOrientation positiveDirection)
        {
            if (rotationDelta > HalfCircleCycleInDegrees)
                return (GetOppositeOrientation(positiveDirection), (int)Math.Abs(CircleCycleInDegrees - rotationDelta));

            return (positiveDirection, (int)rotationDelta);
        }

        public static RotationOrientation GetOppositeOrientation(RotationOrientation orientation)
        {
            // Every value other than Clockwise maps to Clockwise.
            return orientation == RotationOrientation.Clockwise ? RotationOrientation.CounterClockwise : RotationOrientation.Clockwise;
        }

        #endregion Rotation

        #region Value Check

        /// <summary>
        /// Both bounds are inclusive. A NaN value gives false.
        /// </summary>
        public static bool IsInRange(double value, double min, double max)
        {
            return value <= max && value >= min;
        }

        #endregion Value Check

        #region Conversions

        /// <summary>
        /// Unwraps the end and the angle so neither lies below the start. Then it tests containment
        /// on the increasing-degree arc. Start 350, end 20 and angle 5 become end 380 and angle
        /// 365, which is in range. Angle 340 becomes 700, which is out of range. An equal start and
        /// end match only that one angle.
        /// </summary>
        public static bool IsArcInRange(double angleInDegrees, double angleStart, double angleEnd)
        {
            angleInDegrees = GetFormattedAngleTo360(angleInDegrees);
            angleStart = GetFormattedAngleTo360(angleStart);
            angleEnd = GetFormattedAngleTo360(angleEnd);

            while (angleEnd < angleStart)
                angleEnd += CircleCycleInDegrees;
            while (angleInDegrees < angleStart)
                angleInDegrees += CircleCycleInDegrees;

            return IsInRange(angleInDegrees, angleStart, angleEnd);
        }

        /// <summary>
        /// Shifts by whole turns into [0, 360], with both ends reachable. For example, 360 and 720
        /// both give 360, -360 gives 0, and -30 gives 330.
        /// </summary>
        public static double GetFormattedAngleTo360(this double angleInDegrees)
        {
            while (angleInDegrees > CircleCycleInDegrees)
                angleInDegrees -= CircleCycleInDegrees;

            while (angleInDegrees < 0)
                angleInDegrees += CircleCycleInDegrees;
            return angleInDegrees;
        }

        /// <summary>
        /// Shifts by whole turns into [-180, 180]. For example, 190 gives -170, and 180 and -180
        /// stay as they are.
        /// </summary>
        public static double GetFormattedAngleTo180(this double angleInDegrees)
        {
            while (angleInDegrees > HalfCircleCycleInDegrees)
                angleInDegrees -= CircleCycleInDegrees;

            while (angleInDegrees < -HalfCircleCycleInDegrees)
                angleInDegrees += CircleCycleInDegrees;
            return angleInDegrees;
        }

        /// <summary>
        /// Measures the increasing-degree arc from start to end, wrapping when start exceeds end,
        /// and reports whether it exceeds 180. Start 350 and end 10 give 20, so false. Start 10 and
        /// end 200 give 190, so true. Inputs are used without normalizing.
        /// </summary>
        public static bool IsBigArc(double thetaStart, double thetaEnd)
        {
            if (thetaStart > thetaEnd)
                return CircleCycleInDegrees - (thetaStart - thetaEnd) > HalfCircleCycleInDegrees;

            return thetaEnd - thetaStart > HalfCircleCycleInDegrees;
        }

        public static double GetDistanceBetweenPoints(PointD p1, PointD p2)
        {
            // Euclidean distance. For example, (0,0) and (3,4) give 5.
            return Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
        }

        public static PointD GetMiddlePoint(PointD p1, PointD p2)
        {
            double x = (p1.X + p2.X) / 2;
            double y = (p1.Y + p2.Y) / 2;
            return new PointD(x, y);
        }

        #endregion Conversions

        #region Extensions

        /// <summary>
        /// For example, 180 gives pi.
        /// </summary>
        public static double ToRadians(this double angleInDegrees)
        {
            return angleInDegrees * Math.PI / HalfCircleCycleInDegrees;
        }

        public static double ToDegrees(this double angleInRadians)
        {
            return angleInRadians * HalfCircleCycleInDegrees / Math.PI;
        }

        #region Round

        /// <summary>
        /// Lazy. Each circle is rounded only as the result is enumerated.
        /// </summary>
        public static IEnumerable<Emgu.CV.Structure.CircleF> ApplyRound(IEnumerable<Emgu.CV.Structure.CircleF> circles, int decimals)
        {
            foreach (Emgu.CV.Structure.CircleF circle in circles)
                yield return ApplyRound(circle, decimals);
        }

        public static Emgu.CV.Structure.CircleF ApplyRound(Emgu.CV.Structure.CircleF circle, int decimals)
        {
            // Math.Round uses banker's rounding, so 2.5 with 0 decimals gives 2. It throws for
            // decimals outside 0 to 15. The float cast can leave values that are not exact
            // decimals.
            float x = (float)Math.Round(circle.Center.X, decimals);
            float y = (float)Math.Round(circle.Center.Y, decimals);
            float r = (float)Math.Round(circle.Radius, decimals);
            return new Emgu.CV.Structure.CircleF(new System.Drawing.PointF(x, y), r);
        }

        /// <summary>
        /// Lazy. Since the shapes change in place, none is rounded until the result is enumerated,
        /// and a null element throws only when reached.
        /// </summary>
        public static IEnumerable<IShapeInfo> ApplyRound(IEnumerable<IShapeInfo> shapes, int decimals)
        {
            foreach (IShapeInfo shape in shapes)
                yield return ApplyRound(shape, decimals);
        }

        public static IShapeInfo ApplyRound(IShapeInfo shapeInfo, int decimals)
        {
            if (shapeInfo == null)
                throw new ArgumentNullException(nameof(shapeInfo));

            // Shapes are changed in place; the same instance is returned after rounding. Each shape
            // rounds its own values (ShapeInfoBase.ApplyRound and its overrides).
            shapeInfo.ApplyRound(decimals);
            return shapeInfo;
        }

        #endregion Round

        #endregion Extensions
    }
}
