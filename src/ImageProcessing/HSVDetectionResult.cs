namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Pixel counts of an HSV colour filter.
/// </summary>
/// <param name="pixelsCount">Pixels inside the colour range.</param>
/// <param name="excludedPixelsCount">Pixels inside the range to exclude and not already counted.</param>
public class HSVDetectionResult(int pixelsCount, int excludedPixelsCount)
{
    /// <summary>
    /// Pixels inside the colour range.
    /// </summary>
    public int PixelsCount { get; } = pixelsCount;

    /// <summary>
    /// Pixels inside the range to exclude and not already counted.
    /// </summary>
    public int ExcludedPixelsCount { get; } = excludedPixelsCount;
}
