// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;

namespace Emgu.CV.Structure;

/// <summary>
/// A circle with a floating-point centre and radius.
/// </summary>
public struct CircleF
{
    /// <summary>Creates the circle.</summary>
    public CircleF(PointF center, float radius)
    {
        Center = center;
        Radius = radius;
    }

    /// <summary>The centre.</summary>
    public PointF Center { get; set; }

    /// <summary>The radius.</summary>
    public float Radius { get; set; }

    /// <summary>The area (pi r squared).</summary>
    public readonly double Area => Math.PI * Radius * Radius;
}
