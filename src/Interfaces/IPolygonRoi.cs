using System.Collections.Generic;
using System.Drawing;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// A region of interest that is defined by a polygon of points
/// </summary>
public interface IPolygonRoi : IRoiDefinition
{
    List<PointD> Points { get; set; }
    /// <summary>
    /// System.Drawing.Point has int coordinates, so any fraction in the PointD values is lost here.
    /// </summary>
    List<Point> ToIntegerPoints();
}
