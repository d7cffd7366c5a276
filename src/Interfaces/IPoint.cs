/*
 * Anything that can report a single PointD position.
 */
using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IPoint
{
    GALMEZA.CommonModels.Geometry.PointD GetPoint();
}
