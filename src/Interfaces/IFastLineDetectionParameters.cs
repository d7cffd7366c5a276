/*
 * Line-detection settings on top of edge settings: length and distance thresholds, line merging,
 * drawing thickness, a background choice and a line cap.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IFastLineDetectionParameters : IEdgeDetectionParameters
{
    int LengthThreshold { get; }
    double DistanceThreshold { get; }
    bool MergeLines { get; }
    int LineThickness { get; }
    bool UseOriginalBackground { get; }
    int MaxLinesAllowed { get; }
}
