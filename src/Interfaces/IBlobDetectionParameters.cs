/*
 * Read-only blob-detection settings: bounds on the expected blob count, a blob cap, a drawing
 * color and a switch for minimum-area rectangles.
 */
using System.Drawing;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IBlobDetectionParameters : IOrderableBlobParameters
{
    uint ExpectedMin { get; }
    uint ExpectedMax { get; }
    bool GetMinAreaRectangle { get; }
    int MaxBlobsAllowed { get; }
    Color LineColor { get; }
}
