using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// DCT Denoise parameters.
    /// </summary>
    public class DctDenoiseParameters : VisionPreprocessParameters
    {
        #region Attributes

        /// <summary>
        /// The default block size 16 lies within the allowed 2 to 35, and the default sigma 30 lies
        /// within 1 to 50.
        /// </summary>
        public const byte BlockSizeDefaultValue = 16;
        public const double SigmaDefaultValue = 30;

        /// <summary>
        /// Positions in the stored parameter list: block size at 0 and sigma at 1. LoadParameters
        /// reads by these indices.
        /// </summary>
        public const int BlockSizePosition = 0;
        public const int SigmaPosition = 1;

        // Absolute minimum and maximum values
        public const byte BlockSizeMinValue = 2;
        public const byte BlockSizeMaxValue = 35;

        public const double SigmaMinValue = 1;
        public const double SigmaMaxValue = 50;

        #endregion

        #region Properties

        /// <summary>
        /// In the catalogue, block size carries ParityType.Square, while sigma is a Double with no
        /// parity rule.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic
            = new List<ParameterBase>()
            {
                // Constructor: name, dataType, defaultValue, minValue, maxValue, parityType, canBeModified, enumType, mustBeUnique, hasDynamicRange, ignoredValue 
                new ParameterBase("blockSize", DataType.Byte, BlockSizeDefaultValue, BlockSizeMinValue, BlockSizeMaxValue, ParityType.Square, true, null, false, false, null, BlockSizePosition),
                new ParameterBase("sigma", DataType.Double, SigmaDefaultValue, SigmaMinValue, SigmaMaxValue, ParityType.None, true, null, false, false, null, SigmaPosition)
            };

        /// <inheritdoc/>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        public byte BlockSize { get; protected set; }

        public double Sigma { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for default values.
        /// </summary>
        public DctDenoiseParameters()
        {
            BlockSize = BlockSizeDefaultValue;
            Sigma = SigmaDefaultValue;
        }

        /// <summary>
        /// Constructor for custom values.
        /// </summary>
        /// <param name="blockSize">Size of DCT block</param>
        /// <param name="sigma">Sigma which determines how much the image will be blurred.</param>
        public DctDenoiseParameters(byte blockSize, double sigma) 
        {
            // Validate lower and upper limits
            ValidateParameterRange(nameof(blockSize), blockSize, BlockSizeMinValue, BlockSizeMaxValue);
            // Sigma is a double, so fractional values inside 1 to 50 are accepted, for example
            // 12.5.
            ValidateParameterRange(nameof(sigma), sigma, SigmaMinValue, SigmaMaxValue);

            BlockSize = blockSize;
            Sigma = sigma;
        }

        #endregion

        /// <summary>
        /// Load the parameter list to the respective class properties
        /// </summary>
        /// <param name="paramList">IReadOnlyList of generic properties</param>
        /// <inheritdoc cref="VisionPreprocessParameters.CopyBaseParameterProperties" />
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // The stored block size must parse as a byte and sigma as a double, matching the
            // catalogue data types.
            BlockSize = paramList[BlockSizePosition].Value.Parse<byte>();
            Sigma = paramList[SigmaPosition].Value.Parse<double>();
        }
    }
}
