namespace GALMEZA.Vision.Models;

/// <summary>
/// Group in which a process type is offered to the user.
/// </summary>
public enum ProcessGroupType
{
    BlobAnalysis,
    ColorAnalysis,
    EdgeAnalysis,
    LineAnalysis,
    TemplateMatching,
    FeatureMatching,
    TextRecognition,
    Measurement
}
