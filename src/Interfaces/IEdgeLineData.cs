/*
 * One edge position as a real value and as an integer, with its image projection.
 */
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IEdgeLineData
{
    double AdjustedPosition { get; }
    int IntegerPosition { get; }
    ImageProjection Projection { get; }
}
