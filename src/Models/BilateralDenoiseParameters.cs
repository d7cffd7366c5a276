using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters for the Bilateral denoise filter.
    /// </summary>
    public class BilateralDenoiseParameters : VisionPreprocessParameters
    {
        /// <summary>
        /// The default kernel size value.
        /// </summary>
        public const byte KernelSizeDefaultValue = 5;

        /// <summary>
        /// The default sigma color value.
        /// </summary>
        public const double SigmaColorDefaultValue = 80.0;

        /// <summary>
        /// The default sigma space value.
        /// </summary>
        public const double SigmaSpaceDefaultValue = 80.0;

        /// <summary>
        /// The zero-based position where the Kernel Size parameter is located.
        /// </summary>
        public const int KernelSizePosition = 0;

        /// <summary>
        /// The zero-based position where the Sigma Color parameter is located.
        /// </summary>
        public const int SigmaColorPosition = 1;

        /// <summary>
        /// The zero-based position where the Sigma Space parameter is located.
        /// </summary>
        public const int SigmaSpacePosition = 2;

        /// <summary>
        /// The minimum kernel size value.
        /// </summary>
        public const int KernelSizeMinValue = 3;

        /// <summary>
        /// The maximum kernel size value.
        /// </summary>
        public const int KernelSizeMaxValue = 255;

        /// <summary>
        /// The minimum sigma value.
        /// </summary>
        public const double SigmaMinValue = 0.1;

        /// <summary>
        /// The maximum sigma value.
        /// </summary>
        public const double SigmaMaxValue = 500.0;

        /// <summary>
        /// The static parameter catalog.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("kernelSize", DataType.Byte, KernelSizeDefaultValue, KernelSizeMinValue, KernelSizeMaxValue),
            new ParameterBase("sigmaColor", DataType.Double, SigmaColorDefaultValue, SigmaMinValue, SigmaMaxValue, position: SigmaColorPosition),
            new ParameterBase("sigmaSpace", DataType.Double, SigmaSpaceDefaultValue, SigmaMinValue, SigmaMaxValue, position: SigmaSpacePosition)
        };

        /// <summary>
        /// The kernel size of the filter.
        /// </summary>
        public byte KernelSize { get; protected set; }

        /// <summary>
        /// The sigma color of the filter.
        /// </summary>
        public double SigmaColor { get; protected set; }

        /// <summary>
        /// The sigma space of the filter.
        /// </summary>
        public double SigmaSpace { get; protected set; }

        /// <summary>
        /// Gets the parameter catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BilateralDenoiseParameters() : base()
        {
            // The default kernel size is 5 within 3 to 255, and both sigmas default to 80 within
            // 0.1 to 500.
            KernelSize = KernelSizeDefaultValue;
            SigmaColor = SigmaColorDefaultValue;
            SigmaSpace = SigmaSpaceDefaultValue;
        }

        /// <summary>
        /// Constructor where the parameter list is manually defined.
        /// </summary>
        /// <param name="kernelSize">The filter's kernel size.</param>
        /// <param name="sigmaColor">The filter's sigma color.</param>
        /// <param name="sigmaSpace">The filter's sigma space.</param>
        public BilateralDenoiseParameters(byte kernelSize, double sigmaColor, double sigmaSpace) : base()
        {
            // 255 is also byte.MaxValue, so a byte argument can only fail this check on the low
            // side, with values 0 to 2. Unlike the adaptive threshold block size, no odd parity is
            // checked here.
            ValidateParameterRange(nameof(kernelSize), kernelSize, KernelSizeMinValue, KernelSizeMaxValue);
            ValidateParameterRange(nameof(sigmaColor), sigmaColor, SigmaMinValue, SigmaMaxValue);
            ValidateParameterRange(nameof(sigmaSpace), sigmaSpace, SigmaMinValue, SigmaMaxValue);
            KernelSize = kernelSize;
            SigmaColor = sigmaColor;
            SigmaSpace = sigmaSpace;
        }

        /// <summary>
        /// Protected function to load the filter parameters from a <see cref="PreprocessParamValue"/> list.
        /// </summary>
        /// <param name="paramList">The list of parameters to load from.</param>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Kernel size is parsed as byte, matching its BYTE catalog entry and property type.
            // The list must follow catalog order and hold at least three entries.
            KernelSize = paramList[KernelSizePosition].Value.Parse<byte>();
            SigmaColor = paramList[SigmaColorPosition].Value.Parse<double>();
            SigmaSpace = paramList[SigmaSpacePosition].Value.Parse<double>();
        }
    }
}
