/*
 * Cloneable box with a rotation and a relative center that can report its rotated points and an
 * enclosing box.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IRotatableBox : IBox, ICloneable
{
    double RelativeCenterX { get; set; }
    double RelativeCenterY { get; set; }
    double Rotation { get; set; }
    IBox ToEnclosingBox();
    IEnumerable<PointD> GetRotatedPoints();
}
