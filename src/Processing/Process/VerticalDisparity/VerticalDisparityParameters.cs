/*
 * Holds the vertical disparity settings: the binarization flag and threshold, the vertical field
 * of view and full image height the processor turns into meters per pixel, the image distance, and
 * the largest allowed disparity in milliradians. Constants fix each setting's default and its
 * index in the stored value list. The catalog, the constructors and LoadParameters all use these
 * constants. The catalog lists totalHeightResolution before verticalFOV, so an entry's place in
 * the list is not its position; the position field carries the mapping.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Processing.Process.VerticalDisparity
{
    public class VerticalDisparityParameters : VisionProcessParameters
    {
        public const bool ApplyBinaryThresholdDefaultValue = false;
        public const int ThresholdDefaultValue = 128;
        
        public const int ApplyBinaryThresholdPosition = 0;
        public const int ThresholdPosition = 1;
        /// <summary>
        /// Default field of view of 0.1 meters; with the default 2160-pixel height the processor
        /// gets about 4.63e-5 meters per pixel.
        /// </summary>
        public const double VerticalFieldOfViewDefaultValue = 0.1;
        public const int VerticalFieldOfViewPosition = 2;
        /// <summary>
        /// Full image height in pixels; the processor divides the field of view by it.
        /// </summary>
        public const int TotalHeightResolutionDefaultValue = 2160;
        public const int TotalHeightResolutionPosition = 3;
        /// <summary>
        /// Default distance of 2.5 meters, passed to the calculator unchanged.
        /// </summary>
        public const double ImageDistanceMetersDefaultValue = 2.5;
        public const int ImageDistanceMetersPosition = 4;
        /// <summary>
        /// Default limit of 2 milliradians, used as the upper bound of the range result.
        /// </summary>
        public const double MaxAllowedDisparityMilliradiansDefaultValue = 2;
        public const int MaxAllowedDisparityMilliradiansPosition = 5;

        /// <summary>
        /// Threshold stops at byte.MaxValue because the processor casts it to byte; the double
        /// settings share a 0 to 100000 range.
        /// </summary>
        public static readonly List<ParameterBase> ParameterCatalogStatic =
        [
            new (name: "binarize", 
                dataType: DataType.Boolean, 
                defaultValue: ApplyBinaryThresholdDefaultValue, 
                minValue: false, 
                maxValue: true, 
                position: ApplyBinaryThresholdPosition),
            
            new (name: "threshold", 
                dataType: DataType.Int32, 
                defaultValue: ThresholdDefaultValue, 
                minValue: 0, 
                maxValue: byte.MaxValue, 
                position: ThresholdPosition),
            
            new (name: "totalHeightResolution", 
                dataType: DataType.Int32,
                defaultValue: TotalHeightResolutionDefaultValue,
                minValue: 0,
                maxValue: int.MaxValue,
                position: TotalHeightResolutionPosition),
            
            new (name: "verticalFOV", 
                dataType: DataType.Double, 
                defaultValue: VerticalFieldOfViewDefaultValue,
                minValue: 0.0, 
                maxValue: 100000.0, 
                position: VerticalFieldOfViewPosition),
            
            new (name: "imageDistanceMeters", 
                dataType: DataType.Double, 
                defaultValue: ImageDistanceMetersDefaultValue, 
                minValue: 0.0, 
                maxValue: 100000.0, 
                position: ImageDistanceMetersPosition),
            
            new (name: "maxDisparityInMilliradians", 
                dataType: DataType.Double, 
                defaultValue: MaxAllowedDisparityMilliradiansDefaultValue,
                minValue: 0.0, 
                maxValue: 100000.0, 
                position: MaxAllowedDisparityMilliradiansPosition),
        ];
        
        /// <summary>
        /// Unlike the rectangle distortion settings, these setters are public, so any holder of an
        /// instance can change a value after loading.
        /// </summary>
        public bool ApplyBinaryThreshold { get; set; }
        public int Threshold { get; set; }
        public int TotalHeightResolution { get; set; }
        public double VerticalFieldOfViewMeters { get; set; }
        public double ImageDistanceMeters { get; set; }
        public double MaxAllowedDisparityMilliradians { get; set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
        
        public VerticalDisparityParameters()
        {
            ApplyBinaryThreshold = ApplyBinaryThresholdDefaultValue;
            Threshold = ThresholdDefaultValue;
            VerticalFieldOfViewMeters = VerticalFieldOfViewDefaultValue;
            TotalHeightResolution = TotalHeightResolutionDefaultValue;
            ImageDistanceMeters = ImageDistanceMetersDefaultValue;
            MaxAllowedDisparityMilliradians = MaxAllowedDisparityMilliradiansDefaultValue;
        }

        /// <summary>
        /// Arguments follow the position order, field of view (2) before height resolution (3), and
        /// are stored without range checks.
        /// </summary>
        public VerticalDisparityParameters(bool applyBinaryThreshold, int threshold, double verticalFOVinMeters, int totalHeightResolution, double imageDistanceMeters, double maxAllowedDisparityMilliradians)
        {
            ApplyBinaryThreshold = applyBinaryThreshold;
            Threshold = threshold;
            VerticalFieldOfViewMeters = verticalFOVinMeters;
            TotalHeightResolution = totalHeightResolution;
            ImageDistanceMeters = imageDistanceMeters;
            MaxAllowedDisparityMilliradians = maxAllowedDisparityMilliradians;
        }

        public VerticalDisparityParameters(VerticalDisparityParameters basedOn)
        {
            ApplyBinaryThreshold = basedOn.ApplyBinaryThreshold;
            Threshold = basedOn.Threshold;
            VerticalFieldOfViewMeters = basedOn.VerticalFieldOfViewMeters;
            TotalHeightResolution = basedOn.TotalHeightResolution;
            ImageDistanceMeters = basedOn.ImageDistanceMeters;
            MaxAllowedDisparityMilliradians = basedOn.MaxAllowedDisparityMilliradians;
        }
        
        /// <summary>
        /// Reads six entries by position constant, so the list needs at least six entries or
        /// indexing throws.
        /// </summary>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            ArgumentNullException.ThrowIfNull(paramList);
        
            ApplyBinaryThreshold = paramList[ApplyBinaryThresholdPosition].Value.Parse<bool>();
            Threshold = paramList[ThresholdPosition].Value.Parse<int>();
            VerticalFieldOfViewMeters = paramList[VerticalFieldOfViewPosition].Value.Parse<double>();
            TotalHeightResolution = paramList[TotalHeightResolutionPosition].Value.Parse<int>();
            ImageDistanceMeters = paramList[ImageDistanceMetersPosition].Value.Parse<double>();
            MaxAllowedDisparityMilliradians = paramList[MaxAllowedDisparityMilliradiansPosition].Value.Parse<double>();
        }

        /// <summary>
        /// All six values are value types, so the clone shares no state with its source.
        /// </summary>
        public override object Clone() => new VerticalDisparityParameters(this);
    }
}
