namespace GALMEZA.Vision.Models;

/// <summary>
/// The kind of value a process result judges.
/// </summary>
public enum JudgementType
{
    Range,
    Line,
    Shape,
    String,
    Color,
    EdgePitches,
    FiducialAngled,
    Multiple
}
