namespace GALMEZA.CommonModels.Geometry;

/// <summary>
/// Axis-aligned rectangle with real coordinates, given by its top-left corner and its size.
/// </summary>
public readonly struct RectD
{
    /// <summary>
    /// Creates a rectangle from its top-left corner and its size.
    /// </summary>
    public RectD(PointD topLeft, SizeD size)
    {
        Location = topLeft;
        Size = size;
    }

    /// <summary>Top-left corner.</summary>
    public PointD Location { get; }

    /// <summary>Width and height.</summary>
    public SizeD Size { get; }

    /// <summary>X of the left side.</summary>
    public double Left => Location.X;

    /// <summary>Y of the top side.</summary>
    public double Top => Location.Y;

    /// <summary>X of the right side.</summary>
    public double Right => Location.X + Size.Width;

    /// <summary>Y of the bottom side.</summary>
    public double Bottom => Location.Y + Size.Height;
}
