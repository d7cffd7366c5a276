namespace GALMEZA.Vision.Models;

/// <summary>
/// Share of a ROI covered by the matched colour, against the minimum share required. With colour
/// rejection, the share is taken over the non-rejected pixels only.
/// </summary>
public class AreaPercentageResult
{
    /// <summary>Matched area, in percent.</summary>
    public double MatchedPercentage { get; }

    /// <summary>Minimum matched area required, in percent.</summary>
    public double MinimumPercentage { get; }

    /// <summary>True when a colour range was excluded from the count.</summary>
    public bool AttemptedColorRejection { get; }

    /// <summary>Excluded (rejected) area, in percent of the whole ROI; null without rejection.</summary>
    public double? MatchedRejectionPercentage { get; }

    /// <summary>Matched area over the whole ROI, before rejection; null without rejection.</summary>
    public double? MatchedPercentageNoRejection { get; }

    /// <summary>True when the matched area reaches the minimum.</summary>
    public bool IsValidPercentage => MatchedPercentage >= MinimumPercentage;

    /// <summary>
    /// Creates the result; the last three values are given only when a colour range was rejected.
    /// </summary>
    public AreaPercentageResult(double matchedPercentage, double minimumPercentage,
        bool attemptedColorRejection = false, double? matchedRejectionPercentage = null,
        double? matchedPercentageNoRejection = null)
    {
        MatchedPercentage = matchedPercentage;
        MinimumPercentage = minimumPercentage;
        AttemptedColorRejection = attemptedColorRejection;
        MatchedRejectionPercentage = matchedRejectionPercentage;
        MatchedPercentageNoRejection = matchedPercentageNoRejection;
    }
}
