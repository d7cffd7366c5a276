/*
 * Pairs a segment with a LineDefinition built from the same two endpoints, so that segment queries
 * and infinite-line queries describe one geometry.
 */
using GALMEZA.Mathematics.Interfaces;

namespace GALMEZA.Vision.Core.Models
{
    public class LineSegmentDefinition
    {
        public LineSegmentDefinition(ILineSegment lineSegment)
        {
            LineSegment = lineSegment;
            Definition = new LineDefinition(lineSegment.P1, lineSegment.P2);
        }

        /// <summary>
        /// Builds a new LineSegment from the endpoints of the LineInfo instead of keeping the
        /// LineInfo itself.
        /// </summary>
        public LineSegmentDefinition(LineInfo line)
        {
            LineSegment = new GALMEZA.Mathematics.Models.LineSegment(line.P1, line.P2);
            Definition = new LineDefinition(line.P1, line.P2);
        }

        public ILineSegment LineSegment { get; }

        public LineDefinition Definition { get; }
    }
}
