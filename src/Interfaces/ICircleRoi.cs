/*
 * Circular region given by a center and radius that can list its points, report a coordinate and
 * give its enclosing box. GetCurrentCoordinate is redeclared with new, which hides an inherited
 * member with the same signature.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

public interface ICircleRoi : IRoiDefinition, IPoint
{
    PointD Center { get; set; }
    double Radius { get; set; }
    IEnumerable<PointD> GetPointList();
    new Coordinate GetCurrentCoordinate(bool useRelative);
    IBox ToCircleEnclosingBox();
}
