namespace GALMEZA.Vision.Models;

/// <summary>
/// Number of pixels that matched a rejected colour, against the maximum allowed.
/// </summary>
public class MaxPixelCountResult
{
    /// <summary>Pixels that matched the colour.</summary>
    public int MatchedPixelCount { get; }

    /// <summary>Maximum number of matching pixels allowed.</summary>
    public int MaxPixelCount { get; }

    /// <summary>True when the matched pixels do not exceed the maximum.</summary>
    public bool IsValidCount => MatchedPixelCount <= MaxPixelCount;

    /// <summary>
    /// Creates the result from the matched count and the allowed maximum.
    /// </summary>
    public MaxPixelCountResult(int matchedPixelCount, int maxPixelCount)
    {
        MatchedPixelCount = matchedPixelCount;
        MaxPixelCount = maxPixelCount;
    }
}
