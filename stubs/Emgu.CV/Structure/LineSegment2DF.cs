// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;

namespace Emgu.CV.Structure;

/// <summary>
/// A line segment between two floating-point points.
/// </summary>
public struct LineSegment2DF
{
    /// <summary>Creates the segment from <paramref name="p1"/> to <paramref name="p2"/>.</summary>
    public LineSegment2DF(PointF p1, PointF p2)
    {
        P1 = p1;
        P2 = p2;
    }

    /// <summary>The first end point.</summary>
    public PointF P1 { get; set; }

    /// <summary>The second end point.</summary>
    public PointF P2 { get; set; }
}
