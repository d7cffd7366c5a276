using System.Drawing;

namespace GALMEZA.Mathematics.Interfaces;

/// <summary>
/// A straight segment between two integer points.
/// </summary>
public interface ILineSegment
{
    /// <summary>First end.</summary>
    Point P1 { get; }

    /// <summary>Second end.</summary>
    Point P2 { get; }

    /// <summary>Distance between the ends.</summary>
    double Length { get; }

    /// <summary>X of the midpoint.</summary>
    double CenterX { get; }

    /// <summary>Y of the midpoint.</summary>
    double CenterY { get; }
}
