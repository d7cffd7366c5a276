/*
 * Projects an angle from a circle's center onto the axis-aligned square that encloses the circle,
 * whose half-side is the radius. The angle is normalized to 0–360, and lower-half angles are
 * mirrored into the upper half. An angle band picks which side the ray hits, and a tangent gives
 * the offset along that side. The signs are then restored, and Y is optionally flipped for
 * coordinate systems whose Y axis points down.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Mathematics;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GALMEZA.Vision.Core.Models {
    public class EnclosingBoxCirclePoint {
        public PointD Center { get; set; }
        public double Radius { get; set; }
        public double RelativeAngle { get; set; }

        public EnclosingBoxCirclePoint(PointD center, double radius, double angleInDegrees) {
            Radius = radius;
            Center = center;
            RelativeAngle = angleInDegrees;
        }

        /// <summary>
        /// The corners of the enclosing square lie on the diagonals, at 45° plus each multiple of
        /// 90°.
        /// </summary>
        public static readonly double _topRightCornerAngle = 45;
        public static readonly double _topLeftCornerAngle = 135;
        public static readonly double _bottomLeftCornerAngle = 225;
        public static readonly double _bottomRightCornerAngle = 315;
        public static readonly double _halfCircleArc = 180;
        public static readonly double _fullCircleArc = 360;

        /// <summary>
        /// Corner angles in counterclockwise order, starting at the top-right corner.
        /// </summary>
        public static readonly IEnumerable<double> CircleBoxVertexAngles =
            new System.Collections.Generic.List<double>() {
                _topRightCornerAngle,
                _topLeftCornerAngle,
                _bottomLeftCornerAngle,
                _bottomRightCornerAngle,
            };

        /// <summary>
        /// Normalizes the stored angle in place, whereas GetEnclosingBoxPoint normalizes only a
        /// local copy.
        /// </summary>
        public void FormatRelatveAngleTo360Range() => RelativeAngle = RelativeAngle.GetFormattedAngleTo360();

        public PointD GetEnclosingBoxPoint(bool invertYAxis) {
            var formattedAngle = RelativeAngle.GetFormattedAngleTo360();

            var cornerDelta = GetValidCornerDelta(Radius, formattedAngle, invertYAxis);

            return new PointD() {
                X = Center.X + cornerDelta.X,
                Y = Center.Y + cornerDelta.Y,
            };
        }

        /// <summary>
        /// Pipeline: fold the angle into 0–180, find the side offset, then restore the quadrant
        /// signs and apply the Y flip.
        /// </summary>
        private static PointD GetValidCornerDelta(double radius, double angleInDegrees, bool invertYAxis) {
            double formattedAngle = GetFormattedAngleOn0To180Positive(angleInDegrees);
            var xyDelta = GetDistanceFromCenterToBoxLimit(radius, formattedAngle);
            AdaptDeltaResults(ref xyDelta, angleInDegrees, invertYAxis);
            return xyDelta;
        }

        /// <summary>
        /// The lower-half test uses the caller's 0–360 angle, not the folded value, so 180 itself
        /// is not mirrored.
        /// </summary>
        private static double GetFormattedAngleOn0To180Positive(double angleInDegrees) {
            double formattedAngle = angleInDegrees.GetFormattedAngleTo180();

            if (IsNegativeAngle(angleInDegrees))
                formattedAngle = GetMirroredAngleIn180Format(formattedAngle);

            return formattedAngle;
        }

        /// <summary>
        /// For 0–45° the ray hits the right side, so X equals the radius. For 45–135° it hits the
        /// top, so Y equals the radius. For 135–180° it hits the left side, so X is minus the
        /// radius. For example, radius 10 at 30° gives X 10, Y ≈ 5.77.
        /// </summary>
        private static PointD GetDistanceFromCenterToBoxLimit(double magnitude, double angleIn180PositiveFormat) {
            var invariantAngle = Math.Abs(angleIn180PositiveFormat);

            PointD xyDelta = new PointD();

            if (invariantAngle >= 0 && invariantAngle < 45) {
                xyDelta.X = magnitude;
                xyDelta.Y = magnitude * Math.Tan((angleIn180PositiveFormat).ToRadians());
            }
            else if (invariantAngle >= 45 && invariantAngle < 135) {
                xyDelta.Y = magnitude;
                xyDelta.X = magnitude * Math.Tan((Math.PI / 2) - (angleIn180PositiveFormat).ToRadians());
            }
            else if (invariantAngle >= 135 && invariantAngle <= 180) {
                xyDelta.X = -magnitude;
                xyDelta.Y = magnitude * Math.Tan(Math.PI - (angleIn180PositiveFormat).ToRadians());
            }
            return xyDelta;
        }

        private static void AdaptDeltaResults(ref PointD xyDelta, double angleInDegrees, bool invertYAxis) {
            // For angles in the lower half, both X and Y are negated to undo the 180° mirroring.
            // invertYAxis is then applied as in the upper half.
            if (IsNegativeAngle(angleInDegrees)) {
                xyDelta.X = -xyDelta.X;
                xyDelta.Y = -xyDelta.Y;
            }

            // Applied after the lower-half negation, so it flips the final Y for every angle.
            if (invertYAxis)
                xyDelta.Y = -xyDelta.Y;
        }

        /// <summary>
        /// Strict bounds, so 0, 180 and 360 count as upper-half angles.
        /// </summary>
        private static bool IsNegativeAngle(double angleInDegrees) => angleInDegrees > _halfCircleArc && angleInDegrees < _fullCircleArc;
        private static double GetMirroredAngleIn180Format(double negativeAngle) => _halfCircleArc + negativeAngle;
    }
}
