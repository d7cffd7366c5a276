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

    /// <summary>
    /// The external (search) rectangle.
    /// </summary>
    public RectangularRoiDefinition External { get; }

    /// <summary>
    /// The internal (template) rectangle.
    /// </summary>
    public RectangularRoiDefinition Internal { get; }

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
        External = new RectangularRoiDefinition([dbCoordinates.First()], Id);
        Internal = new RectangularRoiDefinition([dbCoordinates.Last()], Id);
    }

    private DualRectangularRoiDefinition(RectangularRoiDefinition external, RectangularRoiDefinition @internal, int id)
    {
        External = external;
        Internal = @internal;
        Id = id;
    }

    public IRoiDefinition GetExternalSearchZone() => External;

    public IRoiDefinition GetInternalSearchZone() => Internal;

    /// <summary>
    /// The internal rectangle in coordinates relative to the external rectangle's top-left corner.
    /// </summary>
    public RectangularRoiDefinition GetLocalInternalDefinition()
    {
        var origin = External.TopLeft;
        return new RectangularRoiDefinition(new PointD(Internal.TopLeft.X - origin.X, Internal.TopLeft.Y - origin.Y),
            new PointD(Internal.BottomRight.X - origin.X, Internal.BottomRight.Y - origin.Y), Id, Internal.Rotation);
    }

    public Rectangle ToIntegerEnclosingRectangle() => External.ToIntegerEnclosingRectangle();

    public IRoiDefinition ToLocalDefinition() =>
        new DualRectangularRoiDefinition((RectangularRoiDefinition)External.ToLocalDefinition(), GetLocalInternalDefinition(), Id);

    public IEnumerable<PointD> ToPolygonCoordinates() => External.ToPolygonCoordinates();

    public object Clone() => new DualRectangularRoiDefinition(new RectangularRoiDefinition(External), new RectangularRoiDefinition(Internal), Id);
}
