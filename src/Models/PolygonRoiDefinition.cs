using System.Drawing;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// A ROI bounded by a polygon, stored as one coordinate per vertex in drawing order.
/// </summary>
public class PolygonRoiDefinition : IPolygonRoi, ICloneable
{
    public const int MinNumberOfCoordinates = 3;

    public int Id { get; }

    /// <inheritdoc />
    public List<PointD> Points { get; set; }

    public ShapeType RoiType => ShapeType.Polygon;

    public bool IsReferenceRoi => false;

    /// <summary>
    /// The default polygon.
    /// </summary>
    public PolygonRoiDefinition() : this(ROIUtilities.GetDefaultPolygonCoordinates()) { }

    /// <summary>
    /// The polygon whose vertices are the DB coordinates, in their order.
    /// </summary>
    public PolygonRoiDefinition(IEnumerable<Coordinate> dbCoordinates)
    {
        ArgumentNullException.ThrowIfNull(dbCoordinates);
        Points = [.. dbCoordinates.Select(c => c.GetPoint())];
        if (Points.Count < MinNumberOfCoordinates)
            throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Polygon ROI needs at least {MinNumberOfCoordinates} db coordinates. Given: {Points.Count}");
        Id = -1;
    }

    private PolygonRoiDefinition(List<PointD> points, int id)
    {
        Points = points;
        Id = id;
    }

    /// <inheritdoc />
    public List<Point> ToIntegerPoints() => [.. Points.Select(p => new Point((int)Math.Round(p.X), (int)Math.Round(p.Y)))];

    /// <summary>
    /// The smallest whole-pixel rectangle holding every vertex.
    /// </summary>
    public Rectangle ToIntegerEnclosingRectangle()
    {
        int left = (int)Math.Floor(Points.Min(p => p.X)), top = (int)Math.Floor(Points.Min(p => p.Y));
        int right = (int)Math.Ceiling(Points.Max(p => p.X)), bottom = (int)Math.Ceiling(Points.Max(p => p.Y));
        return Rectangle.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// The same polygon moved so its enclosing rectangle starts at the origin.
    /// </summary>
    public IRoiDefinition ToLocalDefinition()
    {
        var location = ToIntegerEnclosingRectangle().Location;
        return new PolygonRoiDefinition([.. Points.Select(p => new PointD(p.X - location.X, p.Y - location.Y))], Id);
    }

    public IEnumerable<PointD> ToPolygonCoordinates() => Points;

    public object Clone() => new PolygonRoiDefinition([.. Points], Id);
}
