// A replacement for Emgu.CV built on OpenCvSharp.
using System.Drawing;

namespace Emgu.CV.Structure;

/// <summary>
/// A rectangle rotated about its centre.
/// </summary>
public struct RotatedRect
{
    /// <summary>Creates the rectangle.</summary>
    public RotatedRect(PointF center, SizeF size, float angle)
    {
        Center = center;
        Size = size;
        Angle = angle;
    }

    /// <summary>The centre.</summary>
    public PointF Center;

    /// <summary>Width and height.</summary>
    public SizeF Size;

    /// <summary>Rotation angle in degrees (clockwise).</summary>
    public float Angle;

    /// <summary>The four corners (bottom-left, top-left, top-right, bottom-right).</summary>
    public readonly PointF[] GetVertices()
        => new OpenCvSharp.RotatedRect(new OpenCvSharp.Point2f(Center.X, Center.Y), new OpenCvSharp.Size2f(Size.Width, Size.Height), Angle)
            .Points().Select(p => new PointF(p.X, p.Y)).ToArray();
}
