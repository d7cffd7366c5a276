using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;
using GALMEZA.Vision.Core.Interfaces;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters structure for Advanced Morphological.
    /// </summary>
    public class AdvancedMorphologicalParameters : VisionPreprocessParameters, IContourDetectionParameters, IEdgeDetectionParameters
    {
        /// <summary>
        /// The default operation value.
        /// </summary>
        public const AdvancedMorphoOperation OperationDefaultValue = AdvancedMorphoOperation.RemoveSmallObjects;

        /// <summary>
        /// The default ApplyCanny value.
        /// </summary>
        public const bool ApplyCannyDefaultValue = false;

        /// <summary>
        /// The default minimum size of a blob to remove.
        /// </summary>
        public const int BlobAreaLimitDefaultValue = 10;

        /// <summary>
        /// The default retrieval type for contours detection.
        /// </summary>
        public const ContourType ContourTypeDefaultValue = ContourType.External;

        /// <summary>
        /// The zero-based position where the operation parameter is located.
        /// </summary>
        public const int OperationPosition = 0;

        /// <summary>
        /// The zero-based position where the ApplyCanny parameter is located.
        /// </summary>
        public const int ApplyCannyPosition = 1;

        /// <summary>
        /// The zero-based position where the CannyKernelSize parameter is located.
        /// </summary>
        public const int CannyKernelSizePosition = 2;

        /// <summary>
        /// The zero-based position where the BlobAreaLimit parameter is located.
        /// </summary>
        public const int BlobAreaLimitPosition = 3;

        /// <summary>
        /// The zero-based position where the CannyLowerThreshold parameter is located.
        /// </summary>
        public const int CannyLowerThresholdPosition = 4;

        /// <summary>
        /// The zero-based position where the CannyUpperThreshold parameter is located.
        /// </summary>
        public const int CannyUpperThresholdPosition = 5;

        /// <summary>
        /// The zero-based position where the CannyUseL2Gradient parameter is located.
        /// </summary>
        public const int CannyUseL2GradientPosition = 6;

        /// <summary>
        /// The zero-based position where the contour retrieval type is located.
        /// </summary>
        public const int ContourTypePosition = 7;

        /// <summary>
        /// The static parameter catalog.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("operation", DataType.Enum, OperationDefaultValue, enumType: typeof(AdvancedMorphoOperation)),
            new ParameterBase("applyCanny", DataType.Boolean, ApplyCannyDefaultValue, position: ApplyCannyPosition),
            // Even though this is defined as a byte[3,7] value, it has THREE values. Each value must be odd.
            new ParameterBase("kernelSize", DataType.Byte, 3, 3, 7, ParityType.Odd, position: CannyKernelSizePosition),
            // Primary morphological open operator in actuality
            // this is a maximum surface area limit of particles to be removed
            new ParameterBase("blobAreaLimit", DataType.Int32, BlobAreaLimitDefaultValue, 0, short.MaxValue, ParityType.None, position: BlobAreaLimitPosition),
            new ParameterBase("cannyLowThresh", DataType.Byte, 50, byte.MinValue, byte.MaxValue, ParityType.None, position: CannyLowerThresholdPosition),
            new ParameterBase("cannyUpThresh", DataType.Byte, 100, byte.MinValue, byte.MaxValue, ParityType.None, position: CannyUpperThresholdPosition),
            new ParameterBase("cannyUseL2Gradient", DataType.Boolean, false, position: CannyUseL2GradientPosition),
            new ParameterBase("contourType", DataType.Enum, ContourType.External, enumType: typeof(ContourType), position: ContourTypePosition)
        };

        /// <summary>
        /// The operation to perform on the image.
        /// </summary>
        public AdvancedMorphoOperation Operation { get; protected set; }

        /// <summary>
        /// Controls whether to apply Canny before the first morphological opening.
        /// </summary>
        public bool ApplyCanny { get; protected set; }

        /// <summary>
        /// The kernel size for the Gaussian blur when applying Canny.
        /// </summary>
        public int CannyKernelSize { get; protected set; }

        /// <summary>
        /// The minimum size of a blob to remove.
        /// </summary>
        public int BlobAreaLimit { get; protected set; }

        /// <summary>
        /// The lower threshold for the double threshold function applied in Canny.
        /// </summary>
        public int CannyLowerThreshold { get; protected set; }

        /// <summary>
        /// The upper threshold for the double threshold function.
        /// </summary>
        public int CannyUpperThreshold { get; protected set; }

        /// <summary>
        /// Whether to use 2nd norm when Canny gradient is calculated.
        /// </summary>
        public bool CannyUseL2Gradient { get; protected set; }

        /// <summary>
        /// The retrieval type to use from the image's contours.
        /// </summary>
        public ContourType ContourType { get; protected set; }

        /// <summary>
        /// Gets the parameter catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AdvancedMorphologicalParameters() : base()
        {
            // Kernel size 3 and Canny thresholds 50 and 100 appear as literals here and again in
            // the catalog, with no shared constant. Change both places together.
            Operation = OperationDefaultValue;
            ApplyCanny = ApplyCannyDefaultValue;
            // 3 is the smallest allowed kernel size and is odd, as the catalog's 3 to 7 ODD entry
            // requires. The accepted values are therefore 3, 5 and 7.
            CannyKernelSize = 3;
            BlobAreaLimit = BlobAreaLimitDefaultValue;
            // The lower threshold default stays below the upper one, 50 against 100.
            CannyLowerThreshold = 50;
            CannyUpperThreshold = 100;
            // These match the catalog's false and External defaults.
            CannyUseL2Gradient = false;
            ContourType = ContourType.External;
        }

        /// <summary>
        /// Constructor where the parameter list is manually defined.
        /// </summary>
        /// <param name="operation">The operation to apply to the image.</param>
        /// <param name="applyCanny">Whether to apply Canny before the first morphological open.</param>
        /// <param name="kernelSize">The kernel size for the Gaussian blur when applying Canny.</param>
        /// <param name="blobAreaLimit">The minimum size of a blob to remove.</param>
        /// <param name="cannyLowerThreshold">The lower threshold for the double threshold used by Canny filter.</param>
        /// <param name="cannyUpperThreshold">The upper threshold for the double threshold used by Canny filter.</param>
        /// <param name="cannyUseL2Gradient">Whether Canny using 2nd norm during gradient calculation.</param>
        /// <param name="contourType">The retrieval type to use for the image's contours.</param>
        public AdvancedMorphologicalParameters(AdvancedMorphoOperation operation, bool applyCanny, byte kernelSize, int blobAreaLimit, byte cannyLowerThreshold, byte cannyUpperThreshold, bool cannyUseL2Gradient, ContourType contourType) : base()
        {
            // The byte parameters bound kernel size and both thresholds to 0 to 255 by type before
            // they are widened into int properties.
            Operation = operation;
            ApplyCanny = applyCanny;
            CannyKernelSize = kernelSize;
            BlobAreaLimit = blobAreaLimit;
            CannyLowerThreshold = cannyLowerThreshold;
            CannyUpperThreshold = cannyUpperThreshold;
            CannyUseL2Gradient = cannyUseL2Gradient;
            ContourType = contourType;
        }

        /// <summary>
        /// Protected function to load the filter parameters from a <see cref="PreprocessParamValue"/> list.
        /// </summary>
        /// <param name="paramList">The list of parameters to load from.</param>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Eight values are read by fixed positions 0 to 7. The stored list must follow catalog
            // order and hold at least eight entries.
            Operation = paramList[OperationPosition].Value.Parse<AdvancedMorphoOperation>();
            ApplyCanny = paramList[ApplyCannyPosition].Value.Parse<bool>();
            // Kernel size and the Canny thresholds are parsed as byte to match their BYTE catalog
            // entries, then stored in int properties.
            CannyKernelSize = paramList[CannyKernelSizePosition].Value.Parse<byte>();
            // Blob area limit is parsed as int, while its catalog entry caps it at short.MaxValue,
            // which is 32767.
            BlobAreaLimit = paramList[BlobAreaLimitPosition].Value.Parse<int>();
            CannyLowerThreshold = paramList[CannyLowerThresholdPosition].Value.Parse<byte>();
            CannyUpperThreshold = paramList[CannyUpperThresholdPosition].Value.Parse<byte>();
            CannyUseL2Gradient = paramList[CannyUseL2GradientPosition].Value.Parse<bool>();
            ContourType = paramList[ContourTypePosition].Value.Parse<ContourType>();
        }
    }
}
