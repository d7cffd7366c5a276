using System.Drawing;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Two rectangles stored as two coordinates: the external one is the search zone, the internal
/// one (inside it) the zone the template was taken from.
/// </summary>
public class DualRectangularRoiDefinition : IDualRoiDefinition, ICloneable
{
    public const int ExpectedNumberOfCoordinates = 2;

    public int Id { get; }

    private readonly RectangularRoiDefinition _external, _internal;

    public ShapeType RoiType => ShapeType.DualRectangle;

    public bool IsReferenceRoi => false;

    /// <summary>
    /// The default pair of rectangles.
    /// </summary>
    public DualRectangularRoiDefinition() : this(ROIUtilities.GetDefaultDualRectangularCoordinates()) { }

    /// <summary>
    /// The external rectangle from the first DB coordinate and the internal one from the second.
    /// </summary>
    public DualRectangularRoiDefinition(IEnumerable<Coordinate> dbCoordinates)
    {
        ArgumentNullException.ThrowIfNull(dbCoordinates);
        if (dbCoordinates.Count() != ExpectedNumberOfCoordinates)
            throw new ArgumentOutOfRangeException(nameof(dbCoordinates), $"Dual rectangular ROI needs {ExpectedNumberOfCoordinates} db coordinates. Given: {dbCoordinates.Count()}");
        Id = -1;
        _external = new RectangularRoiDefinition([dbCoordinates.First()], Id);
        _internal = new RectangularRoiDefinition([dbCoordinates.Last()], Id);
    }

    private DualRectangularRoiDefinition(RectangularRoiDefinition external, RectangularRoiDefinition @internal, int id)
    {
        _external = external;
        _internal = @internal;
        Id = id;
    }

    public IRoiDefinition GetExternalSearchZone() => _external;

    public IRoiDefinition GetInternalSearchZone() => _internal;

    /// <summary>
    /// The internal rectangle in coordinates relative to the external rectangle's top-left corner.
    /// </summary>
    public RectangularRoiDefinition GetLocalInternalDefinition()
    {
        var origin = _external.TopLeft;
        return new RectangularRoiDefinition(new PointD(_internal.TopLeft.X - origin.X, _internal.TopLeft.Y - origin.Y),
            new PointD(_internal.BottomRight.X - origin.X, _internal.BottomRight.Y - origin.Y), Id, _internal.Rotation);
    }

    public Rectangle ToIntegerEnclosingRectangle() => _external.ToIntegerEnclosingRectangle();

    public IRoiDefinition ToLocalDefinition() =>
        new DualRectangularRoiDefinition((RectangularRoiDefinition)_external.ToLocalDefinition(), GetLocalInternalDefinition(), Id);

    public IEnumerable<PointD> ToPolygonCoordinates() => _external.ToPolygonCoordinates();

    public object Clone() => new DualRectangularRoiDefinition(new RectangularRoiDefinition(_external), new RectangularRoiDefinition(_internal), Id);
}
