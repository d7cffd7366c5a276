/*
 * Hough line settings: intersection threshold, maximum gap, minimum length, and rho and theta
 * resolutions.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IHoughLinesParameters
{
    int IntersectionsThreshold { get; }
    int MaxGapBetweenLines { get; }
    int MinLineLength { get; }
    double RhoResolution { get; }
    double ThetaResolution { get; }
}
