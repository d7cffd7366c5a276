/*
 * Converts between Emgu CV's LineSegment2D and the mathematics library's ILineSegment by copying
 * both endpoints, and ToLineSegment always yields the concrete LineSegment type.
 */
using Emgu.CV.Structure;
using GALMEZA.Mathematics.Interfaces;
using GALMEZA.Mathematics.Models;

namespace GALMEZA.Vision.Core.Extensions;

public static class LineSegmentExtensions
{
    public static LineSegment2D ToEmguLineSegment(this ILineSegment lineSegment)
    {
        return new LineSegment2D(lineSegment.P1, lineSegment.P2);
    }

    public static ILineSegment ToLineSegment(this LineSegment2D lineSegment)
    {
        return new LineSegment(lineSegment.P1, lineSegment.P2);
    }
}
