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
    /// The bending of the three rows and three columns of the grid: for each line through three
    /// points, the angle in degrees between its first and second half (0 for a straight line).
    /// </summary>
    public class RectangleDistortionAngles
    {
        private static readonly int[][] Lines = [[0, 1, 2], [3, 4, 5], [6, 7, 8], [0, 3, 6], [1, 4, 7], [2, 5, 8]];

        private readonly double[] _angles;

        private RectangleDistortionAngles(double[] angles) => _angles = angles;

        /// <summary>
        /// Measures the bending of each grid line.
        /// </summary>
        public static RectangleDistortionAngles FromDistortionPoints(RectangleDistortionGridPoints grid)
        {
            ArgumentNullException.ThrowIfNull(grid);
            return new([.. Lines.Select(l => GetBendAngle(grid.P[l[0]], grid.P[l[1]], grid.P[l[2]]))]);
        }

        private static double GetBendAngle(PointF a, PointF b, PointF c)
        {
            double x1 = b.X - a.X, y1 = b.Y - a.Y, x2 = c.X - b.X, y2 = c.Y - b.Y;
            return Math.Abs(Math.Atan2((x1 * y2) - (y1 * x2), (x1 * x2) + (y1 * y2)) * 180.0 / Math.PI);
        }

        /// <summary>
        /// The angles: rows top to bottom, then columns left to right.
        /// </summary>
        public double[] GetArray() => [.. _angles];

        /// <summary>
        /// The largest angle.
        /// </summary>
        public double GetMaxValue() => _angles.Max();

        /// <summary>
        /// The name of an angle, from the points of its line, e.g. "P1-P2-P3".
        /// </summary>
        public static string GetLabel(int angleIndex) => string.Join("-", Lines[angleIndex].Select(RectangleDistortionGridPoints.GetLabel));
    }
}
