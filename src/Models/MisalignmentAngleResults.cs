/*
 * Carries an intersection point, an angle difference and two line segments as one result. Only the
 * angle can change after construction.
 */
using System.Drawing;
using Emgu.CV.Structure;

namespace GALMEZA.Vision.Core.Models
{
    public class MisalignmentAngleResults
    {
        public Point LinesIntersection { get; private set; }
        public double AngleDifference { get; private set; }
        public LineSegment2D ZeroDegreesLine { get; private set; }
        public LineSegment2D ActualPointerLine { get; private set; }

        public MisalignmentAngleResults(Point linesIntersection, double angleDifference, LineSegment2D zeroDegreesLine, LineSegment2D actualPointerLine)
        {
            AngleDifference = angleDifference;
            LinesIntersection = linesIntersection;
            ZeroDegreesLine = zeroDegreesLine;
            ActualPointerLine = actualPointerLine;
        }

        /// <summary>
        /// Rounds the stored angle in place using Math.Round's default to-even midpoint rule, so
        /// 1.25 at one decimal becomes 1.2. The other values are untouched.
        /// </summary>
        public void ApplyRound(int decimals)
        {
            AngleDifference = System.Math.Round(AngleDifference, decimals);
        }
    }
}
