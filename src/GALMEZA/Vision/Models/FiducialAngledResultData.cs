using System.Drawing;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Models;

/// <summary>
/// Outcome of a fiducial template match: the match, the offset from the taught position and the
/// rotation found.
/// </summary>
public class FiducialAngledResultData
{
    /// <summary>The template match that was kept.</summary>
    public TemplateMatchInfo MatchInfo { get; }

    /// <summary>Displacement of the match from the taught position.</summary>
    public Point Offset { get; }

    /// <summary>Rotation found, in degrees.</summary>
    public int Rotation { get; }

    /// <summary>True when the match is valid and was not rejected by the rotation checks.</summary>
    public bool IsValidMatch { get; }

    /// <summary>
    /// Creates the outcome; passing false for isValidMatch rejects it even when the match scored
    /// above its threshold.
    /// </summary>
    public FiducialAngledResultData(TemplateMatchInfo matchInfo, Point offset, int rotation, bool isValidMatch = true)
    {
        MatchInfo = matchInfo;
        Offset = offset;
        Rotation = rotation;
        IsValidMatch = isValidMatch && matchInfo.IsValidMatch;
    }
}
