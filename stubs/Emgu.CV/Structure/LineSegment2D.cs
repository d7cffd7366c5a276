// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;

namespace Emgu.CV.Structure;

/// <summary>
/// A line segment between two integer points.
/// </summary>
public struct LineSegment2D
{
    /// <summary>Creates the segment from <paramref name="p1"/> to <paramref name="p2"/>.</summary>
    public LineSegment2D(Point p1, Point p2)
    {
        P1 = p1;
        P2 = p2;
    }

    /// <summary>The first end point.</summary>
    public Point P1 { get; set; }

    /// <summary>The second end point.</summary>
    public Point P2 { get; set; }

    /// <summary>Distance between the end points.</summary>
    public readonly double Length => Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2));
}
