/*
 * Turns a preprocess method's PreprocessType into text for display. GetName gives a short label
 * and GetDescription a longer explanation, each through its own switch over the same set of enum
 * members. Nearly every arm reads a string property of Properties.Resource, so the wording lives
 * in the resource file and not in code. The two methods share no state and can be called in any
 * order. Both end with a catch-all arm, so a type missing from a switch still yields text instead
 * of throwing; that text names the enum value and says where the arm belongs.
 */
using GALMEZA.CommonModels.Extensions;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Properties;
using System;

namespace GALMEZA.Vision.Core.Extensions
{
    /// <summary>
    /// Extension methods on PreprocessMethod. Each reads only the Type property of the instance, so
    /// methods with equal Type values get the same text.
    /// </summary>
    public static class PreprocessMethodExtensions
    {
        /// <summary>
        /// Returns the short display label for the step's type. Undefined maps to an empty string
        /// here, while GetDescription maps it to "None". Some arms use resource keys that differ
        /// from the enum member name: ColorRange reads PreprocessNameColorFilteredHSV,
        /// VarianceThreshold reads PreprocessNameLocalVarianceThreshold, and
        /// BrightnessAndContrastCorrection reads PreprocessNameBCGLegacy. A search of the resource
        /// file by enum name will miss these.
        /// </summary>
        public static string GetName(this PreprocessMethod preprocessMethod)
        {
            // Every pattern in this switch expression is a distinct constant, so the order of the
            // arms does not change the result. A new PreprocessType member needs an arm both here
            // and in GetDescription. Without it, this method returns text of the form "NewType
            // (add in PreprocessMethodExtensions.cs)", built from the enum value's string form.
            return preprocessMethod.Type switch
            {
                PreprocessType.Undefined => "",
                PreprocessType.ExtractPlane => Properties.Resource.PreprocessNameExtractPlane,
                PreprocessType.GrayScale => Properties.Resource.PreprocessNameGrayscale,
                PreprocessType.BinarizeOTSU => Properties.Resource.PreprocessNameBinarize,
                PreprocessType.BCG => Properties.Resource.PreprocessNameBCG,
                PreprocessType.Denoise => Properties.Resource.PreprocessNameDenoise,
                PreprocessType.Morphological => Properties.Resource.PreprocessNameMorphological,
                PreprocessType.Bitwise => Properties.Resource.PreprocessNameBitwise,
                PreprocessType.Comparison => Properties.Resource.PreprocessNameComparison,
                PreprocessType.MathOperation => Properties.Resource.PreprocessNameMathOperation,
                PreprocessType.AdvancedMorphological => Properties.Resource.PreprocessNameAdvMorpho,
                PreprocessType.EdgeDetection => Properties.Resource.PreprocessNameEdgeDetection,
                PreprocessType.ImageTransform => Properties.Resource.PreprocessNameImageTransform,
                PreprocessType.Sharpen => Properties.Resource.PreprocessNameSharpen,
                PreprocessType.HistogramEqualization => Properties.Resource.PreprocessNameHistEqualization,
                PreprocessType.BCGperChannel => Properties.Resource.PreprocessNameBCGperChannel,
                PreprocessType.ColorThreshold => Properties.Resource.PreprocessNameColorThreshold,
                PreprocessType.GrayThreshold => Properties.Resource.PreprocessNameGrayThreshold,
                PreprocessType.Thinning => Properties.Resource.PreprocessNameThinning,
                PreprocessType.VarianceThreshold => Properties.Resource.PreprocessNameLocalVarianceThreshold,
                PreprocessType.BrightnessAndContrastCorrection => Properties.Resource.PreprocessNameBCGLegacy,
                PreprocessType.BrightnessAndContrastCorrectionPerChannel => Properties.Resource.PreprocessNameBCGPerChannelLegacy,
                PreprocessType.Normalization => Properties.Resource.PreprocessNameNormalization,
                PreprocessType.HysteresisTreshold => Properties.Resource.PreprocessNameHysteresisTreshold,
                PreprocessType.AdaptiveTreshold => Properties.Resource.PreprocessNameAdaptiveThreshold,
                PreprocessType.AdaptiveHistogramEqualization => Properties.Resource.PreprocessNameAdaptiveHistogramEqualization,
                PreprocessType.SkewCorrection => Properties.Resource.PreprocessNameSkewCorrection,
                PreprocessType.UnsharpMask => Properties.Resource.PreprocessNameUnsharpMasking,
                PreprocessType.AdaptiveDenoise => Properties.Resource.PreprocessNameAdaptiveDenoise,
                PreprocessType.BilateralDenoise => Properties.Resource.PreprocessNameBilateralDenoise,
                PreprocessType.DCTDenoise => Properties.Resource.PreprocessNameDctDenoise,
                PreprocessType.BlurredBackgroundRemoval => Properties.Resource.PreprocessNameBlurredBackgroundRemoval,
                PreprocessType.StatisticalCanny => Properties.Resource.PreprocessNameStatisticalCanny,
                PreprocessType.ColorFilteredBCG => Properties.Resource.PreprocessNameColorFilteredBCG,
                PreprocessType.Kmeans => Properties.Resource.PreprocessNameKmeans,
                PreprocessType.ColorRange => Properties.Resource.PreprocessNameColorFilteredHSV,
                PreprocessType.RoundnessFilter => Properties.Resource.PreprocessNameRoundnessFilter,
                PreprocessType.ShapeFilter => Properties.Resource.PreprocessNameShapeFilter,
                _ => $"{preprocessMethod.Type} (add in PreprocessMethodExtensions.cs)",
            };
        }

        /// <summary>
        /// Returns the longer explanatory text for the step's type, reading the PreprocessDesc
        /// counterpart of each resource that GetName uses. Undefined yields the literal "None" and
        /// not a resource, so that text stays the same whatever the resource file holds. ColorRange
        /// again reads a ColorFilteredHSV key and VarianceThreshold a LocalVarianceThreshold key.
        /// </summary>
        public static string GetDescription(this PreprocessMethod preprocessMethod)
        {
            // The arm list matches GetName member for member. The fallback builds the same hint
            // text as GetName, so an unlisted type shows identical name and description strings
            // wherever both are displayed.
            return preprocessMethod.Type switch
            {
                PreprocessType.Undefined => "None",
                PreprocessType.ExtractPlane => Properties.Resource.PreprocessDescExtractPlane,
                PreprocessType.GrayScale => Properties.Resource.PreprocessDescGrayscale,
                PreprocessType.BinarizeOTSU => Properties.Resource.PreprocessDescBinarize,
                PreprocessType.BCG => Properties.Resource.PreprocessDescBCG,
                PreprocessType.Denoise => Properties.Resource.PreprocessDescDenoise,
                PreprocessType.Morphological => Properties.Resource.PreprocessDescMorphological,
                PreprocessType.Bitwise => Properties.Resource.PreprocessDescBitwise,
                PreprocessType.Comparison => Properties.Resource.PreprocessDescComparison,
                PreprocessType.MathOperation => Properties.Resource.PreprocessDescMathOperation,
                PreprocessType.AdvancedMorphological => Properties.Resource.PreprocessDescAdvMorpho,
                PreprocessType.EdgeDetection => Properties.Resource.PreprocessDescEdgeDetection,
                PreprocessType.ImageTransform => Properties.Resource.PreprocessDescImageTransform,
                PreprocessType.Sharpen => Properties.Resource.PreprocessDescSharpen,
                PreprocessType.HistogramEqualization => Properties.Resource.PreprocessDescHistEqualization,
                PreprocessType.BCGperChannel => Properties.Resource.PreprocessDescBCGPerChannel,
                PreprocessType.ColorThreshold => Properties.Resource.PreprocessDescColorThreshold,
                PreprocessType.GrayThreshold => Properties.Resource.PreprocessDescGrayThreshold,
                PreprocessType.Thinning => Properties.Resource.PreprocessDescThinning,
                PreprocessType.VarianceThreshold => Properties.Resource.PreprocessDescLocalVarianceThreshold,
                PreprocessType.BrightnessAndContrastCorrection => Properties.Resource.PreprocessDescBCGLegacy,
                PreprocessType.BrightnessAndContrastCorrectionPerChannel => Properties.Resource.PreprocessDescBCGPerChannelLegacy,
                PreprocessType.Normalization => Properties.Resource.PreprocessDescNormalization,
                PreprocessType.HysteresisTreshold => Properties.Resource.PreprocessDescHysteresisThreshold,
                PreprocessType.AdaptiveTreshold => Properties.Resource.PreprocessDescAdaptiveThreshold,
                PreprocessType.AdaptiveHistogramEqualization => Properties.Resource.PreprocessDescAdaptiveHistogramEqualization,
                PreprocessType.SkewCorrection => Properties.Resource.PreprocessDescSkewCorrection,
                PreprocessType.UnsharpMask => Properties.Resource.PreprocessDescUnsharpMasking,
                PreprocessType.AdaptiveDenoise => Properties.Resource.PreprocessDescAdaptiveDenoise,
                PreprocessType.BilateralDenoise => Properties.Resource.PreprocessDescBilateralDenoise,
                PreprocessType.DCTDenoise => Properties.Resource.PreprocessDescDctDenoise,
                PreprocessType.BlurredBackgroundRemoval => Properties.Resource.PreprocessDescBlurredBackgroundRemoval,
                PreprocessType.StatisticalCanny => Properties.Resource.PreprocessDescStatisticalCanny,
                PreprocessType.ColorFilteredBCG => Properties.Resource.PreprocessDescColorFilteredBCG,
                PreprocessType.Kmeans => Properties.Resource.PreprocessDescKmeans,
                PreprocessType.ColorRange => Properties.Resource.PreprocessDescColorFilteredHSV,
                PreprocessType.RoundnessFilter => Properties.Resource.PreprocessDescRoundnessFilter,
                PreprocessType.ShapeFilter => Properties.Resource.PreprocessDescShapeFilter,
                _ => $"{preprocessMethod.Type} (add in PreprocessMethodExtensions.cs)",
            };
        }
    }
}
