/*
 * Edge settings plus a Canny switch and the contour retrieval type.
 */
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IContourDetectionParameters : IEdgeDetectionParameters
{
    bool ApplyCanny { get; }
    ContourType ContourType { get; }
}
