using Emgu.CV.Structure;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Holds a segment together with its infinite line form, built from the same two endpoints.
    /// </summary>
    public class LineSegmentDefinition
    {
        public LineSegmentDefinition(LineSegment2D lineSegment)
        {
            LineSegment = lineSegment;
            Definition = new LineDefinition(lineSegment.P1, lineSegment.P2);
        }

        /// <summary>
        /// Copies the endpoints of a LineInfo so both views describe the same points.
        /// </summary>
        public LineSegmentDefinition(LineInfo line)
        {
            LineSegment = new LineSegment2D(line.P1, line.P2);
            Definition = new LineDefinition(line.P1, line.P2);
        }

        public LineSegment2D LineSegment { get; }

        public LineDefinition Definition { get; }
    }
}
