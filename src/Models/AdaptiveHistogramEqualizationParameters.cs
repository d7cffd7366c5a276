using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters for the Adaptive Histogram Equalization (CLAHE) filter.
    /// </summary>
    public class AdaptiveHistogramEqualizationParameters : VisionPreprocessParameters
    {
        /// <summary>
        /// Default contrast limit value.
        /// </summary>
        public const double ContrastLimitDefaultValue = 40.0;

        /// <summary>
        /// Default block size value.
        /// </summary>
        public const int BlockSizeDefaultValue = 8;

        /// <summary>
        /// Position of the contrast limit parameter in the parameter collection.
        /// </summary>
        public const int ContrastLimitPosition = 0;

        /// <summary>
        /// Position of the block size parameter in the parameter collection.
        /// </summary>
        public const int BlockSizePosition = 1;

        /// <summary>
        /// Static catalog of parameters with their descriptions and default values.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("contrastLimit", DataType.Double, ContrastLimitDefaultValue, 0.1, 200.0, ParityType.None, true, position: ContrastLimitPosition),
            new ParameterBase("blockSize", DataType.Int32, BlockSizeDefaultValue, 0b10, 1000, ParityType.None, true, position: BlockSizePosition)
        };

        /// <summary>
        /// Clip limit for contrast enhancement.
        /// </summary>
        public double ContrastLimit { get; protected set; }

        /// <summary>
        /// Tile size for local histogram equalization.
        /// </summary>
        public int BlockSize { get; protected set; }

        /// <summary>
        /// Gets the parameter catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdaptiveHistogramEqualizationParameters"/> class with default values.
        /// </summary>
        public AdaptiveHistogramEqualizationParameters() : base()
        {
            // Defaults match the catalog entries: a clip limit of 40 within 0.1 to 200, and a tile
            // size of 8 within 2 to 1000. The catalog writes that minimum as 0b10, which is 2.
            ContrastLimit = ContrastLimitDefaultValue;
            BlockSize = BlockSizeDefaultValue;
        }

        /// <summary>
        /// Loads parameters from a list of <see cref="PreprocessParamValue"/>.
        /// </summary>
        /// <param name="paramList">The list of parameter values.</param>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Values are read by fixed position, so the stored list must follow catalog order,
            // with contrast limit first and block size second. A list with fewer than two entries
            // fails at the index.
            ContrastLimit = paramList[ContrastLimitPosition].Value.Parse<double>();
            BlockSize = paramList[BlockSizePosition].Value.Parse<int>();
        }
    }
}
