namespace GALMEZA.CommonModels.Geometry;

/// <summary>
/// Width and height with real values.
/// </summary>
public struct SizeD
{
    /// <summary>
    /// Creates a size of the given width and height.
    /// </summary>
    public SizeD(double width, double height)
    {
        Width = width;
        Height = height;
    }

    /// <summary>Horizontal extent.</summary>
    public double Width { get; set; }

    /// <summary>Vertical extent.</summary>
    public double Height { get; set; }
}
