/*
 * Holds the fixed text and characters used as labels across the vision core. ParameterName labels
 * tunable processing settings, and ProcessName labels the inputs and measured results of
 * processing steps. GlobalConstant holds folder markers, separator characters for composite names,
 * and one run-time switch. Every member except GlobalConstant.MismatchMode is a const, so its
 * value is copied into each calling assembly at build time, and changing a value means rebuilding
 * those callers. Some constants in different groups carry identical text, so code that keys
 * lookups by these strings cannot tell such pairs apart.
 */
using System;

namespace GALMEZA.Vision.Core.Constants
{
    /// <summary>
    /// Parameter labels are human-readable text with spaces and mixed case. C# string equality is
    /// ordinal and case-sensitive by default, so a lookup must match the value exactly, including
    /// every space and capital letter.
    /// </summary>
    public static class ParameterName
    {
        public const string Kernel_Size = "Kernel Size";
        public const string Mask_Size = "Mask Size";
        public const string Gaussian_Sigma = "Gaussian Sigma";
        /// <summary>
        /// Has the same value, "Strength", as Strength and Denoise_Strength, so the three compare
        /// equal. A dictionary keyed by them holds one entry, not three, and a switch cannot use
        /// two of them as separate case labels, because duplicate case values do not compile.
        /// </summary>
        public const string MedianBlur_Strength = "Strength";
        public const string Block_Size = "Block Size";
        public const string Adaptive_C = "Adaptive C";
        public const string ThreshBinary_Inverse_Mode = "Threshold Binary Inverse Mode";
        public const string Strength = "Strength";
        public const string Iteration = "Iteration";
        public const string Kernel = "Kernel";
        public const string Bilateral_SigmaColor = "Sigma Color";
        public const string Bilateral_SigmaSpace = "Sigma Space";
        public const string Anchor = "Anchor";
        public const string GaussianTempWidth = "Gaussian Mask Width";
        public const string GaussianTempHeight = "Gaussian Mask Height";
        public const string Enable_Brightness = "Is Brightness Adjustment";
        public const string Enable_Contrast = "Is Contrast Enhancement";
        public const string Enable_Sharpen = "Is Sharpen";
        public const string Image_Brightness = "Image Brightness";
        public const string Image_Contrast = "Image Contrast";
        public const string Image_SharpenKernelSize = "Sharpen Kernel Size";
        public const string Channel_BCG_Setting = "Channel BCG Setting";
        public const string Image_Channel_Selection = "Image Channel Selection";
        /// <summary>
        /// The text "Show Mask" does not follow the member name, so searching for the displayed
        /// label finds this member, not one named after masks.
        /// </summary>
        public const string ShowIntermediateBitmaps = "Show Mask";
        public const string CLAHE_ClipLimit = "Clip Limit";
        public const string CLAHE_TileGridSize = "Tile Grid Size";
        public const string Canny_LowThreshold = "Canny Lower Thresh";
        public const string Canny_HighThreshold = "Canny Upper Thresh";
        public const string Canny_ApertureSize = "Canny Aperture Size";
        public const string Canny_EdgePolarison = "Canny Edge Edge Polarison";
        public const string Canny_Sobel_Kernel_Size = "Canny Sobel Kernel Size";
        public const string Canny_L2Gradient = "Is L2Gradient";
        public const string DiscountOuterPixels = "Discount Outer Pixels";
        public const string InvertBlobColor = "Invert Blob Color";
        public const string Scan_Direction = "Scan Direction";
        public const string Scale_Factors = "Scale Factors";
        public const string Image_Transformation_Operation = "Image Transformation Operation";
        public const string Dilation_Size = "Dilate Size";
        public const string Erosion_Size = "Erode Size";
        public const string Median_Size = "Median Size";
        public const string Smooth_Kernel = "Smooth Kernel Size";
        public const string BarcodeBlur_Kernel = "Barcode Blur Kernel";
        public const string BarcodeThreshold_Kernel = "Barcode Threshold Kernel";
        public const string Hysteresis_Thresh_High = "High Threshold";
        public const string Hysteresis_Thresh_Low = "Low Threshold";
        public const string Hysteresis_Aperture_Size = "Sobel Aperture Size";
        public const string MathOperation = "Math Operation";
        public const string MathOperationValue = "Operation Value";
        public const string MorphologicalOperation = "Morphological Operation";
        public const string NormalizeValue = "Normalize";
        public const string PlaneExtraction = "Plane Extraction";
        public const string SwitchPixels = "Switched Channel";
        public const string SwapAligment = "Step (SS4P only)";
        public const string ErodeDilateAspect = "Aspect (Morpho)";
        public const string Advance_Morphop = "Advanced Morphological Operations";
        public const string Roundness_MinRatio = "Minimum Roundness Ratio";
        public const string ShapeLengthRatio = "Shape Length Ratio";
        public const string ShapeMiddlePointAngle = "Shape Middle Point Angle";
        public const string Thinning = "Thinning Algorithm";
        public const string UseUnsharpMasking = "Use Unsharp Masking";
        public const string UnsharpMaskingStrength = "Unsharp Masking Strength";
        public const string Interpolation = "Interpolation Type";
        public const string UnsharpMask_KakeSize = "Kake Size";
        public const string Hue_Value_Min = "Hue Value Minimum";
        public const string Hue_Value_Max = "Hue Value Maximum";
        public const string Saturation_Value_Min = "Saturation Value Minimum";
        public const string Saturation_Value_Max = "Saturation Value Maximum";
        public const string Luminous_Value = "Luminous Value";
        public const string Invert_HC = "Invert Color";
        public const string InvertThreshold = "Invert Threshold";
        public const string K_Value = "K-Value";
        public const string Intial_Position = "Intial Position";
        public const string Reference_Intensity = "Reference Intensity";
        public const string Analysis_Area = "Analysis Area";
        public const string Threshold_Action = "Threshold Action";
        public const string Skew_Adjustment = "Skew Adjustment";
        public const string Region_Of_Interest = "Region Of Interest";
        public const string Intial_Direction = "Intial Direction";
        public const string Gaussian_Filter_Width = "Gaussian Filter Width";
        public const string Gaussian_Filter_Height = "Gaussian Filter Height";
        /// <summary>
        /// The value is the single word "Method", so it equals any other label that is just
        /// "Method", whatever group it belongs to.
        /// </summary>
        public const string Method_LV = "Method";
        public const string Template_Location = "Template Location";
        public const string Template_Scale_Min = "Template Scale Minimum";
        public const string Template_Scale_Max = "Template Scale Maximum";
        public const string Matching_Method = "Matching Method";
        public const string Seed = "Seed";
        public const string Reject_When = "Reject When";
        public const string Templates = "Templates";
        public const string Template = "Template";
        public const string Tile_Method = "Tile Method";
        public const string Divider_Method = "Divider Method";
        public const string Column_Size = "Column Size";
        public const string Row_Size = "Row Size";
        public const string Reject_Column = "Reject Column";
        public const string Reject_Row = "Reject Row";
        public const string View_Roi = "View ROI";
        public const string ColorSpace = "Color Space";
        public const string DistortionRoughness = "Distortion Roughness";
        public const string DistortionSensitivity = "Distortion Sensitivity";
        public const string Min_Shape_Area = "Min Shape Area";
        public const string Max_Shape_Area = "Max Shape Area";
        public const string Input_Frame_Time = "Input Frame Time";
        public const string DifCurveCurvatureThreshold = "Curvature Threshold";
        public const string Expand_DC_Calculation = "Expand DC Calculation (Slow)";
        public const string UsePersistentBufferPool = "Use Persistent Buffer Pool ?";
        public const string Minimum_Inner_Radius = "Minimum Inner Radius";
        public const string Minimum_NumOf_Stroke_Pixel = "Minimum NumOf Stroke Pixel";
        public const string Structuring_Element = "Structuring Element";
        public const string Multi_Channel_Process = "Multi Channel Process";
        /// <summary>
        /// Threshold and Max_Value are one- and two-word generic labels with no group prefix,
        /// unlike the Canny_ and Hysteresis_ thresholds above. Those carry different text such as
        /// "Canny Lower Thresh" and "High Threshold", so none of them compare equal.
        /// </summary>
        public const string Threshold = "Threshold";
        public const string Max_Value = "Max Value";

        public const string Circle_Mode_Definition = "Circle Mode Definition";
        public const string Num_Of_Line_To_Detect = "Number Of Line to detect";
        public const string CannyThresholdLow = "Canny Threshold Low";
        public const string CannyThresholdUp = "Canny Threshold Up";
        public const string BlurredBackground_Kernel = "Blur Kernel";
        public const string Enable_Differential_Fct = "Enable Differential Function";
        /// <summary>
        /// Four labels that differ only in the closing digit, 1 to 4. A caller that builds one from
        /// a number must produce exactly "Turn Off Key " followed by that digit.
        /// </summary>
        public const string TurnOffKeyOne = "Turn Off Key 1";
        public const string TurnOffKeyTwo = "Turn Off Key 2";
        public const string TurnOffKeyThree = "Turn Off Key 3";
        public const string TurnOffKeyFour = "Turn Off Key 4";
        public const string Denoise_Search_Window = "Search Window";
        public const string Denoise_Window_Size = "Window Size";
        public const string Denoise_H = "H-Param";
        public const string Denoise_HColor = "H-Color-Param";
        public const string Denoise_TemplateSize = "Template Size";
        public const string Denoise_SearchSize = "Search Size";
        /// <summary>
        /// Third member whose value is "Strength"; see MedianBlur_Strength.
        /// </summary>
        public const string Denoise_Strength = "Strength";
        /// <summary>
        /// "Space Sigma" and the following "Color Sigma" reverse the word order of
        /// Bilateral_SigmaSpace ("Sigma Space") and Bilateral_SigmaColor ("Sigma Color"). The
        /// denoise and bilateral labels therefore stay distinct strings.
        /// </summary>
        public const string Denoise_SigmaSpace = "Space Sigma";
        public const string Denoise_SigmaColor = "Color Sigma";
    }

    /// <summary>
    /// Labels for values a processing step takes in or reports: image inputs, comparison-mode
    /// names, and blob, line, pixel, colour and tile measurements. Like ParameterName, these are
    /// plain display text matched exactly.
    /// </summary>
    public static class ProcessName
    {
        public const string Grayscale = "Grayscale";
        public const string Height = "Height";
        public const string Width = "Width";
        public const string PixelSum = "Pixel Sum";
        public const string InputImage = "Input Image";
        public const string Value_A = "Value A";
        public const string Value_B = "Value B";
        public const string OutputValue = "Value Output";
        public const string pixelArrayVMValue = "Image";
        public const string Bitwise_Operation = "Bitwise Operation";
        public const string Greater_Than = "Greater Than";
        public const string Lesser_Than = "Lesser Than";
        public const string In_Equal_To = "In Equal To";
        public const string Between = "Between";
        public const string Outside = "Outside";
        public const string Reverse_Color = "Reverse Color";
        /// <summary>
        /// Most blob labels carry no "Blob" prefix in their text; for example, BlobArea is just
        /// "Area". They can therefore coincide with other labels of the same text, as
        /// Blob_Intensity does with PixelArrayIntensityValue.
        /// </summary>
        public const string BlobArea = "Area";
        public const string BlobCentroid = "Centroid";
        public const string BlobPerimeter = "Perimeter";
        public const string BlobCircularity = "Circularity";
        public const string BlobRectangularity = "Rectangularity";
        public const string BlobElongation = "Elongation";
        public const string BlobCompactness = "Compactness";
        public const string BoundingBoxCenterX = "Bounding Box Center X";
        public const string BoundingBoxCenterY = "Bounding Box Center Y";
        public const string MinimumArea = "Min Area";
        public const string MaximumArea = "Max Area";
        public const string NameBlobColor = "Blob Color";
        public const string Blob_FillRatio = "Fill Ratio";
        public const string Blob_Extend = "Extend";
        public const string Blob_Intensity = "Intensity";
        public const string Blob_MinimumIntensity = "Minimum Intensity";
        public const string Blob_MaximumIntensity = "Maximum Intensity";
        public const string Blob_MedianIntensity = "Median Intensity";
        public const string Blob_MeanIntensity = "Mean Intensity";
        public const string Blob_DefectSize = "Defect Size";
        public const string Blob_LongestEdgeLength = "Longest Edge Length";
        public const string Blob_ContainedRectNID = "Contained Rect Number";
        public const string Blob_FeretAspect = "Feret Aspect Ratio";
        public const string Blob_FeretBreadth = "Feret Breadth";
        public const string Blob_FeretElongation = "Feret Elongation";
        public const string Blob_FeretMax = "Feret Max";
        public const string Blob_FeretMin = "Feret Min";
        public const string Blob_DistBoundary = "Distance From Nearest Boundary";
        public const string Blob_MinFeretAngle = "Minimum Feret Angle";
        public const string Blob_MaxFeretAngle = "Maximum Feret Angle";
        public const string Blob_StandardDeviation = "Standard Deviation";
        public const string Blob_Variance = "Variance";
        public const string Blob_AngularMomentum = "Angular Momentum";
        public const string Blob_BoundingBoxAspect = "Bounding Box Aspect";

        /// <summary>
        /// The four line-endpoint labels are written out separately rather than built from a shared
        /// prefix. Each must be matched by its own exact text, and changing one leaves the others
        /// as they are.
        /// </summary>
        public const string Line_StartX = "Starting Point X";
        public const string Line_StartY = "Stating Point Y";
        public const string Line_EndX = "End Point X";
        public const string Line_EndY = "End Point Y";
        public const string Manual_Measurement_Result = "Manual Measurement";
        public const string TextLang = "Text Lang";
        public const string Text_Render_Text = "Rendered Text";
        public const string XResult = "X Result";
        public const string YResult = "Y Result";

        public const string PixelArrayX = "X";
        public const string PixelArrayY = "Y";
        /// <summary>
        /// Equals Blob_Intensity; both are "Intensity".
        /// </summary>
        public const string PixelArrayIntensityValue = "Intensity";
        public const string PixelArrayHueValue = "Hue Value";
        public const string PixelArraySaturationValue = "Saturation Value";
        /// <summary>
        /// Its text "Luminous Value" equals ParameterName.Luminous_Value, so a parameter and a
        /// result with this label share one string key.
        /// </summary>
        public const string PixelArrayValue = "Luminous Value";

        public const string Blue_Value = "Blue Value";
        public const string Red_Value = "Red Value";
        public const string Green_Value = "Green Value";

        public const string Row = "Row";
        public const string Tile = "Tile";
        public const string Column = "Column";
        public const string Quadrant = "Quadrant";

        public const string Actual_Result = "Result";
        /// <summary>
        /// "Ref. Intensity" differs from ParameterName.Reference_Intensity ("Reference Intensity").
        /// Its '.' equals GlobalConstant.VariableNameSpilter, so splitting this label on that
        /// character yields "Ref" and " Intensity".
        /// </summary>
        public const string Ref_Intensity = "Ref. Intensity";
    }

    /// <summary>
    /// Process-wide markers and tokens: folder-name markers, a result label, separator characters
    /// for composite names, and one mutable mode flag.
    /// </summary>
    public static class GlobalConstant
    {
        /// <summary>
        /// A static field, not a const. It starts as true, can be reassigned at run time, and every
        /// reader in the process sees the same single value, so a change made by one caller affects
        /// all later readers.
        /// </summary>
        public static bool MismatchMode = true;
        public const string MismatchMode_GUI_Flag = "Red Dot Mode";
        /// <summary>
        /// Each folder marker is '!' followed by a short word. The word is not always drawn from
        /// the member name: IsContaminationFolderPath holds "!GrayScale" and
        /// IsPerformanceMeasureFolderPath holds "!BT", so go by the value.
        /// </summary>
        public const string IsRawFolderPath = "!Raw";
        public const string IsContaminationFolderPath = "!GrayScale";
        public const string IsBinarizeFolderPath = "!Binarize";
        public const string IsContoursFolderPath = "!Contours";
        public const string IsPerformanceMeasureFolderPath = "!BT";
        public const string IsLocalCropFolderPath = "!Crop";
        public const string Pass_Image_Processing = "Pass Image Processing";

        /// <summary>
        /// The separators are chars rather than strings, so they can be passed straight to
        /// string.Split or IndexOf. For example, "A#B" split on this character gives "A" and "B".
        /// </summary>
        public const char PatternNameSpilter = '#';
        /// <summary>
        /// Example: "Step.Value" split on '.' gives "Step" and "Value". A label that itself
        /// contains '.', such as ProcessName.Ref_Intensity, splits as well.
        /// </summary>
        public const char VariableNameSpilter = '.';
        public const string Device_Output = "Device Output";
        public const string Index = "Index";
        /// <summary>
        /// Example: "Name(2" split on '(' gives "Name" and "2". ParameterName values that contain
        /// '(', namely SwapAligment, ErodeDilateAspect and Expand_DC_Calculation, are also cut at
        /// that character.
        /// </summary>
        public const char IpIndexSpiltToken = '(';
    }
}
