using System.Drawing;
using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.DB.Interfaces;

/// <summary>
/// A region of interest of a given shape.
/// </summary>
public interface IRoiDefinition
{
    /// <summary>
    /// Identifier of the region.
    /// </summary>
    int Id { get; }

    /// <summary>
    /// Shape of the region.
    /// </summary>
    ShapeType RoiType { get; }

    /// <summary>
    /// Whether the region marks a reference (for example a reference point) rather than a zone to inspect.
    /// </summary>
    bool IsReferenceRoi { get; }

    /// <summary>
    /// Smallest integer rectangle that contains the region.
    /// </summary>
    Rectangle ToIntegerEnclosingRectangle();

    /// <summary>
    /// The same region moved so that its enclosing rectangle starts at the origin.
    /// </summary>
    IRoiDefinition ToLocalDefinition();

    /// <summary>
    /// Outline of the region as a polygon.
    /// </summary>
    IEnumerable<PointD> ToPolygonCoordinates();
}
