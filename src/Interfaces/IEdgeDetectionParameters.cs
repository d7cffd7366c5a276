/*
 * Canny edge settings: kernel size, lower and upper thresholds, and whether to use the L2
 * gradient.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IEdgeDetectionParameters
{
    int CannyKernelSize { get; }
    int CannyLowerThreshold { get; }
    int CannyUpperThreshold { get; }
    bool CannyUseL2Gradient { get; }
}
