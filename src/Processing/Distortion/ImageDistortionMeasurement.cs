using System.Drawing;

namespace GALMEZA.Vision.Core.Processing.Distortion;

/// <summary>
/// Measurements of a rectangle chart: its 3x3 grid of points and how far each grid line bends.
/// </summary>
public static class ImageDistortionMeasurement
{
    /// <summary>
    /// The 3x3 grid points of a rectangle chart, row-major: P[0] to P[2] the top row (corners and
    /// top midpoint), P[4] the centre, P[6] to P[8] the bottom row.
    /// </summary>
    public class RectangleDistortionGridPoints
    {
        /// <summary>
        /// The nine points, row-major.
        /// </summary>
        public PointF[] P { get; } = new PointF[9];

        /// <summary>
        /// The name of a point: P1 to P9.
        /// </summary>
        public static string GetLabel(int pointIndex) => $"P{pointIndex + 1}";
    }

    /// <summary>
    /// How far the grid is from square: at each of the nine points, the angle in degrees by which its
    /// row and its column (the lines through its neighbours) differ from a right angle. A sheared or
    /// keystoned chart tilts them all; bent edges tilt them at the corners.
    /// </summary>
    public class RectangleDistortionAngles
    {
        private readonly double[] _angles;

        private RectangleDistortionAngles(double[] angles) => _angles = angles;

        /// <summary>
        /// Measures the angle at each grid point.
        /// </summary>
        public static RectangleDistortionAngles FromDistortionPoints(RectangleDistortionGridPoints grid)
        {
            PointF At(int r, int c) => grid.P[(Math.Clamp(r, 0, 2) * 3) + Math.Clamp(c, 0, 2)];
            return new([.. Enumerable.Range(0, 9).Select(i => (r: i / 3, c: i % 3)).Select(p => GetSquarenessError(
                At(p.r, p.c - 1), At(p.r, p.c + 1), At(p.r - 1, p.c), At(p.r + 1, p.c)))]);
        }

        // The angle between the row a->b and the column c->d, less 90 degrees.
        private static double GetSquarenessError(PointF a, PointF b, PointF c, PointF d)
        {
            double x1 = b.X - a.X, y1 = b.Y - a.Y, x2 = d.X - c.X, y2 = d.Y - c.Y;
            return Math.Abs(Math.Abs(Math.Atan2((x1 * y2) - (y1 * x2), (x1 * x2) + (y1 * y2)) * 180.0 / Math.PI) - 90.0);
        }

        /// <summary>
        /// The angles, in grid point order.
        /// </summary>
        public double[] GetArray() => [.. _angles];

        /// <summary>
        /// The largest angle.
        /// </summary>
        public double GetMaxValue() => _angles.Max();

        /// <summary>
        /// The name of an angle, from its grid point, e.g. "∠P1".
        /// </summary>
        public static string GetLabel(int angleIndex) => $"∠{RectangleDistortionGridPoints.GetLabel(angleIndex)}";
    }
}
