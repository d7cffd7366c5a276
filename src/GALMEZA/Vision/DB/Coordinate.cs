using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.DB;

/// <summary>
/// One stored point of a search zone. Circles and annuli also use the radii (R1, R2) and angles
/// (ThetaStart, ThetaEnd, in degrees); rectangles store width and height in R1/R2 and the rotation in ThetaStart.
/// </summary>
public class Coordinate
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>X of the point.</summary>
    public double X { get; set; }

    /// <summary>Y of the point.</summary>
    public double Y { get; set; }

    /// <summary>First radius or size, when the shape has one.</summary>
    public double? R1 { get; set; }

    /// <summary>Second radius or size, when the shape has one.</summary>
    public double? R2 { get; set; }

    /// <summary>Start angle or rotation, in degrees, when the shape has one.</summary>
    public double? ThetaStart { get; set; }

    /// <summary>End angle, in degrees, when the shape has one.</summary>
    public double? ThetaEnd { get; set; }

    /// <summary>Order of the coordinate in its zone.</summary>
    public int Position { get; set; }

    /// <summary>Key of the zone the coordinate belongs to.</summary>
    public int SearchZoneId { get; set; }

    /// <summary>
    /// Copies the geometry (point, radii, angles) and the order of <paramref name="source"/>,
    /// but not its key or zone.
    /// </summary>
    public void CopyPosition(Coordinate source)
    {
        X = source.X;
        Y = source.Y;
        R1 = source.R1;
        R2 = source.R2;
        ThetaStart = source.ThetaStart;
        ThetaEnd = source.ThetaEnd;
        Position = source.Position;
    }

    /// <summary>
    /// The point (X, Y).
    /// </summary>
    public PointD GetPoint() => new(X, Y);
}
