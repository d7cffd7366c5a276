using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters structure for Adaptive Threshold Filter.
    /// </summary>
    public class AdaptiveThresholdParameters : VisionPreprocessParameters
    {
        /// <summary>
        /// The default threshold type value.
        /// </summary>
        public const AdaptiveThresholdType ThresholdTypeDefaultValue = AdaptiveThresholdType.MeanC;

        /// <summary>
        /// The default block size value.
        /// </summary>
        public const byte BlockSizeDefaultValue = 51;

        /// <summary>
        /// The default compensation value.
        /// </summary>
        public const int CompensationValueDefaultValue = 0;

        /// <summary>
        /// The zero-based position where the Adaptive Threshold Type parameter is located.
        /// </summary>
        public const int ThresholdTypePosition = 0;

        /// <summary>
        /// The zero-based position where the Block Size parameter is located.
        /// </summary>
        public const int BlocKSizePosition = 1;

        /// <summary>
        /// The zero-based position where the Compensation Value parameter is located.
        /// </summary>
        public const int CompensationValuePosition = 2;

        /// <summary>
        /// The minimum Block Size value possible.
        /// </summary>
        public const int BlockSizeMinValue = 3;

        /// <summary>
        /// The maximum Block Size value possible.
        /// </summary>
        public const int BlockSizeMaxValue = 1024;

        /// <summary>
        /// The minimum Compensation value possible.
        /// </summary>
        public const int CompensationMinValue = -512;

        /// <summary>
        /// The maximum Compensation value.
        /// </summary>
        public const int CompensationMaxValue = 512;

        /// <summary>
        /// The static parameter catalog.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("adaptiveThreshType", DataType.Enum, ThresholdTypeDefaultValue, enumType: typeof(AdaptiveThresholdType)),
            new ParameterBase("blockSize", DataType.Int32, BlockSizeDefaultValue, BlockSizeMinValue, BlockSizeMaxValue, ParityType.Odd, true, position: BlocKSizePosition),
            new ParameterBase("compensationValue", DataType.Int32, CompensationValueDefaultValue, CompensationMinValue, CompensationMaxValue, ParityType.None, true, position: CompensationValuePosition)
        };

        /// <summary>
        /// The type of threshold to use for the filter.
        /// </summary>
        public AdaptiveThresholdType ThresholdType { get; protected set; }

        /// <summary>
        /// The block size for the filter. Must be odd.
        /// </summary>
        public int BlockSize { get; protected set; }

        /// <summary>
        /// The compensation value for the filter.
        /// </summary>
        public int CompensationValue { get; protected set; }

        /// <summary>
        /// Gets the parameter catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AdaptiveThresholdParameters() : base()
        {
            // Defaults match the catalog: mean-C thresholding, a block size of 51 and no
            // compensation. 51 is odd, as the catalog's ODD parity requires.
            ThresholdType = ThresholdTypeDefaultValue;
            BlockSize = BlockSizeDefaultValue;
            CompensationValue = CompensationValueDefaultValue;
        }

        /// <summary>
        /// Constructor where the parameter list is manually defined.
        /// </summary>
        /// <param name="thresholdType">The threshold type to use for the filter.</param>
        /// <param name="blockSize">The block size to use for the filter.</param>
        /// <param name="compensationValue">The compensation value to use for the filter.</param>
        public AdaptiveThresholdParameters(AdaptiveThresholdType thresholdType, int blockSize, int compensationValue) : base()
        {
            // Properties are set before the checks run. If any check throws, the constructor does
            // not complete and no instance is returned.
            ThresholdType = thresholdType;
            BlockSize = blockSize;
            CompensationValue = compensationValue;
            ValidateEnumValue(thresholdType);
            // Block size must lie in 3 to 1024 and be odd, so the largest accepted value is 1023,
            // not 1024. For example, 50 passes this range check but fails the odd check below.
            ValidateParameterRange(nameof(blockSize), blockSize, BlockSizeMinValue, BlockSizeMaxValue);
            // Compensation accepts -512 to 512 inclusive, the same bounds as the catalog entry.
            ValidateParameterRange(nameof(compensationValue), compensationValue, CompensationMinValue, CompensationMaxValue);
            ValidateOddState(nameof(blockSize), blockSize);
        }

        /// <summary>
        /// Protected function to load the filter parameters from a <see cref="PreprocessParamValue"/> list.
        /// </summary>
        /// <param name="paramList">The list of parameters to load from.</param>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Reads by catalog position: threshold type at 0, block size at 1 and compensation at
            // 2. The stored list must hold at least three entries in that order.
            ThresholdType = paramList[ThresholdTypePosition].Value.Parse<AdaptiveThresholdType>();
            BlockSize = paramList[BlocKSizePosition].Value.Parse<int>();
            CompensationValue = paramList[CompensationValuePosition].Value.Parse<int>();
        }
    }
}
