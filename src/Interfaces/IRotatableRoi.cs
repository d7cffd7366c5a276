using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Defines an extra layer of information for a ROI zone, that defines rotation and custom center
/// </summary>
public interface IRotatableRoi : IRoiDefinition
{
    double Rotation { get; set; }
    /// <summary>
    /// Only Rotation is settable; both centers are read-only here.
    /// </summary>
    PointD RelativeCenter { get; }
    PointD AbsoluteCenter { get; }
}
