namespace GALMEZA.CommonModels.Geometry;

/// <summary>
/// Point with real coordinates (a value type: copies are independent).
/// </summary>
public struct PointD
{
    /// <summary>
    /// Creates a point at the given coordinates.
    /// </summary>
    public PointD(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>Horizontal coordinate.</summary>
    public double X { get; set; }

    /// <summary>Vertical coordinate.</summary>
    public double Y { get; set; }
}
