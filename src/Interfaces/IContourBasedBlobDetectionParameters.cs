/*
 * Blob settings combined with edge settings, adding a Canny switch and line thickness.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IContourBasedBlobDetectionParameters : IBlobDetectionParameters, IEdgeDetectionParameters
{
    bool ApplyCanny { get; }
    int LineThickness { get; }
}
