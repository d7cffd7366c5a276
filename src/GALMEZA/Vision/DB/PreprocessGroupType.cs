namespace GALMEZA.Vision.DB;

/// <summary>
/// Group in which a preprocess type is offered to the user.
/// </summary>
public enum PreprocessGroupType
{
    ImageConversion,
    ImageThreshold,
    ImageDenoise,
    ImageSharpen,
    ImageBitwiseOperation,
    ImageMorphology,
    ImageEdgeDetection,
    ImageColorProcessing,
    ImageColorProcessingLegacy,
    ImageColorFiltering,
    FeatureFiltering,
    ImageContrastEnhancement
}
