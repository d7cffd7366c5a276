using System.Drawing;
using GALMEZA.Mathematics.Interfaces;
using GALMEZA.Mathematics.Models;

namespace GALMEZA.Mathematics;

/// <summary>
/// Point and segment helpers on integer points (the rest of the class is in GeometryUtilities.cs).
/// </summary>
public static partial class GeometryUtilities
{
    /// <summary>
    /// Moves the point by the offset.
    /// </summary>
    public static Point ApplyPointOffset(Point point, Point offset)
    {
        return new Point(point.X + offset.X, point.Y + offset.Y);
    }

    /// <summary>
    /// Returns the segment midway between two segments: from the middle of their first ends to the middle of their
    /// second ends, rounded to whole pixels.
    /// </summary>
    public static ILineSegment GetCentralizedLine(ILineSegment lineOne, ILineSegment lineTwo)
    {
        return new LineSegment(GetRoundedMiddlePoint(lineOne.P1, lineTwo.P1), GetRoundedMiddlePoint(lineOne.P2, lineTwo.P2));
    }

    /// <summary>
    /// Returns the point where the lines through the first two segments cross, rounded to whole pixels, or null
    /// when the lines are parallel.
    /// </summary>
    public static Point? GetIntersection(IEnumerable<ILineSegment> lines)
    {
        ILineSegment[] segments = lines.ToArray();
        ILineSegment a = segments[0];
        ILineSegment b = segments[1];
        double dxA = a.P2.X - a.P1.X, dyA = a.P2.Y - a.P1.Y;
        double dxB = b.P2.X - b.P1.X, dyB = b.P2.Y - b.P1.Y;
        double denominator = dxA * dyB - dyA * dxB;
        if (denominator == 0)
        {
            return null;
        }

        double t = ((b.P1.X - a.P1.X) * dyB - (b.P1.Y - a.P1.Y) * dxB) / denominator;
        return new Point((int)Math.Round(a.P1.X + t * dxA), (int)Math.Round(a.P1.Y + t * dyA));
    }

    /// <summary>
    /// Returns a segment with the same first end and direction as <paramref name="baseLine"/> and the given length,
    /// rounded to whole pixels. A segment of length 0 is returned unchanged.
    /// </summary>
    public static ILineSegment GetProjectedLine(ILineSegment baseLine, double targetLength)
    {
        double length = baseLine.Length;
        if (length == 0)
        {
            return baseLine;
        }

        double scale = targetLength / length;
        var end = new Point(
            (int)Math.Round(baseLine.P1.X + (baseLine.P2.X - baseLine.P1.X) * scale),
            (int)Math.Round(baseLine.P1.Y + (baseLine.P2.Y - baseLine.P1.Y) * scale));
        return new LineSegment(baseLine.P1, end);
    }

    private static Point GetRoundedMiddlePoint(Point p1, Point p2)
    {
        return new Point((int)Math.Round((p1.X + p2.X) / 2.0), (int)Math.Round((p1.Y + p2.Y) / 2.0));
    }
}
