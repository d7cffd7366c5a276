/*
 * Lazily maps stored coordinates to PointD, keeping only X and Y and dropping fields such as R1,
 * R2 and Position.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Extensions.DB;

public static class CoordinateExtensions
{
    public static IEnumerable<PointD> ToPointsD(this IEnumerable<Coordinate> coords)
    {
        foreach (var coord in coords)
        {
            yield return new PointD(coord.X, coord.Y);
        }
    }
}
