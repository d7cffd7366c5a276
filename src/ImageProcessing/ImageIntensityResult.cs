namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Pixel count of an intensity filter.
/// </summary>
/// <param name="pixelsCount">Pixels whose intensity lies in the filter range.</param>
public class ImageIntensityResult(int pixelsCount)
{
    /// <summary>
    /// Pixels whose intensity lies in the filter range.
    /// </summary>
    public int PixelsCount { get; } = pixelsCount;
}
