using System.Drawing;
using GALMEZA.Mathematics.Interfaces;

namespace GALMEZA.Mathematics.Models;

/// <summary>
/// A straight segment between two integer points, kept in the given order.
/// </summary>
public class LineSegment : ILineSegment
{
    /// <summary>
    /// Creates the segment from <paramref name="p1"/> to <paramref name="p2"/>.
    /// </summary>
    public LineSegment(Point p1, Point p2)
    {
        P1 = p1;
        P2 = p2;
    }

    /// <inheritdoc/>
    public Point P1 { get; }

    /// <inheritdoc/>
    public Point P2 { get; }

    /// <inheritdoc/>
    public double Length => Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2));

    /// <inheritdoc/>
    public double CenterX => (P1.X + P2.X) / 2.0;

    /// <inheritdoc/>
    public double CenterY => (P1.Y + P2.Y) / 2.0;
}
