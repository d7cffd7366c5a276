/*
 * Describes a straight line by its slope and optional axis intercepts, with checks for axis
 * alignment, parallelism and equivalence. Its intersection points with an axis or with another
 * line are nullable PointD values.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces
{
    public interface ILineDefinition
    {
        double Slope { get; }

        double? YIntercept { get; }

        double? XIntercept { get; }

        bool IsXAxis { get; }

        bool IsYAxis { get; }

        bool IsVerticalLine { get; }

        bool IsHorizontalLine { get; }

        bool IsParallelLine(ILineDefinition comparableLine);

        bool IsEquivalentLine(ILineDefinition comparableLine);

        PointD? GetAxisIntersection(Axis axis);

        PointD? GetIntersection(ILineDefinition secondLine);
    }
}
