/*
 * Edge-finding settings: sensitivity, filter width, a lower intensity bound, an edge cap, the scan
 * direction and the accepted transitions.
 */
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IProjectedEdgeDetectionParameters
{
    double EdgeSensitivity { get; }
    int FilterWidth { get; }
    double LowerEdgeIntensity { get; }
    int MaxEdgesAllowed { get; }
    EdgeScanDirection ScanDirection { get; }
    EdgeTransitionDirections TransitionDirections { get; }
}
