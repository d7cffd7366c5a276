/*
 * Models a point ROI, built from exactly one DB coordinate or from the default point, that reports
 * the point itself, a one-pixel enclosing rectangle, a one-vertex polygon and a local copy moved
 * to the origin.
 */
using System.Drawing;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// A ROI that is a single point, stored as one coordinate.
/// </summary>
public class PointRoiDefinition : IRoiDefinition, IPoint, ICloneable
{
    public const int ExpectedNumberOfCoordinates = 1;

    public int Id { get; }

    private readonly PointD _point;

    public ShapeType RoiType => ShapeType.Point;

    public bool IsReferenceRoi => false;

    /// <summary>
    /// The default point.
    /// </summary>
    public PointRoiDefinition() : this(ROIUtilities.GetDefaultPointCoordinates()) { }

    /// <summary>
    /// The point stored in one DB coordinate.
    /// </summary>
    public PointRoiDefinition(IEnumerable<Coordinate> dbCoordinates)
        : this(GetSingleCoordinate(dbCoordinates).GetPoint(), -1) { }

    /// <summary>
    /// Both public constructors end here with id -1; only ToLocalDefinition and Clone pass an
    /// existing id on.
    /// </summary>
    private PointRoiDefinition(PointD point, int id)
    {
        _point = point;
        Id = id;
    }

    private static Coordinate GetSingleCoordinate(IEnumerable<Coordinate> dbCoordinates)
    {
        ArgumentNullException.ThrowIfNull(dbCoordinates);
        // No coordinates, or two or more, throw here; with exactly one, First returns it. For
        // example, three coordinates fail with "Given: 3".
        if (dbCoordinates.Count() != ExpectedNumberOfCoordinates)
            throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Point ROI needs {ExpectedNumberOfCoordinates} db coordinate. Given: {dbCoordinates.Count()}");
        return dbCoordinates.First();
    }

    /// <inheritdoc />
    public PointD GetPoint() => _point;

    /// <summary>
    /// The one-pixel rectangle at the point.
    /// </summary>
    public Rectangle ToIntegerEnclosingRectangle() => new((int)Math.Round(_point.X), (int)Math.Round(_point.Y), 1, 1);

    /// <summary>
    /// The local frame of a point ROI starts at the point itself, so the copy sits at (0, 0) and
    /// keeps the id.
    /// </summary>
    public IRoiDefinition ToLocalDefinition() => new PointRoiDefinition(new PointD(0, 0), Id);

    public IEnumerable<PointD> ToPolygonCoordinates() => [_point];

    public object Clone() => new PointRoiDefinition(_point, Id);
}
