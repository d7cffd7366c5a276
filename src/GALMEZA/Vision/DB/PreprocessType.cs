namespace GALMEZA.Vision.DB;

/// <summary>
/// Image preprocess operations that a preprocess method can run. The value is stored in the
/// database (<see cref="PreprocessMethod.Type"/>), so existing members keep their numbers.
/// </summary>
public enum PreprocessType
{
    Undefined,
    ExtractPlane,
    GrayScale,
    BinarizeOTSU,
    ColorThreshold,
    GrayThreshold,
    VarianceThreshold,
    HysteresisTreshold,
    AdaptiveTreshold,
    Denoise,
    AdaptiveDenoise,
    BilateralDenoise,
    DCTDenoise,
    Sharpen,
    UnsharpMask,
    BlurredBackgroundRemoval,
    Bitwise,
    Comparison,
    ComparisonBackgroundMask,
    MathOperation,
    Morphological,
    AdvancedMorphological,
    ImageTransform,
    Thinning,
    SkewCorrection,
    EdgeDetection,
    StatisticalCanny,
    BCG,
    BCGperChannel,
    BrightnessAndContrastCorrection,
    BrightnessAndContrastCorrectionPerChannel,
    ColorFilteredBCG,
    Kmeans,
    ColorRange,
    RoundnessFilter,
    ShapeFilter,
    HistogramEqualization,
    AdaptiveHistogramEqualization,
    Normalization
}
