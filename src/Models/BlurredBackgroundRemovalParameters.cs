/*
 * Holds two odd kernel sizes for a preprocessing step and describes them to the base class through
 * a static catalog. Values come from the defaults, from the custom constructor after range and
 * parity checks, or from LoadParameters, which reads a stored parameter list by the position
 * constants.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;
using GALMEZA.Extensions;

namespace GALMEZA.Vision.Core.Models
{
    public class BlurredBackgroundRemovalParameters : VisionPreprocessParameters
    {
        #region Attributes

        /// <summary>
        /// Both defaults are odd and inside their ranges (9 in 1..19, 21 in 11..31), matching the
        /// catalog's ParityType.Odd entries and the custom constructor's checks.
        /// </summary>
        public const int DilatationKernelSizeDefaultValue = 9;
        public const int MedianKernelSizeDefaultValue = 21;

        /// <summary>
        /// These are the indices LoadParameters reads and the last argument of each catalog entry,
        /// so both must change together.
        /// </summary>
        public const int DilatationKernelSizePosition = 0;
        public const int MedianKernelSizePosition = 1;

        // Absolute minimum and maximum values
        public const byte DilatationKernelSizeMinValue = 1;
        public const byte DilatationKernelSizeMaxValue = 19;

        public const byte MedianKernelSizeMinValue = 11;
        public const byte MedianKernelSizeMaxValue = 31;

        #endregion

        #region Properties

        public int DilatationKernelSize { get; protected set; }

        public int MedianKernelSize { get; protected set; }

        /// <summary>
        /// Shared by every instance and returned through ParameterCatalog; each entry uses the same
        /// name the custom constructor passes to its validators.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic
            = new List<ParameterBase>()
            {
                // Constructor: name, dataType, defaultValue, minValue, maxValue, parityType, canBeModified, enumType, mustBeUnique, hasDynamicRange, ignoredValue 
                new ParameterBase("dilatationSize", DataType.Byte, DilatationKernelSizeDefaultValue, DilatationKernelSizeMinValue, DilatationKernelSizeMaxValue, ParityType.Odd, true, null, false, false, null, DilatationKernelSizePosition),
                new ParameterBase("medianKernelSize", DataType.Byte, MedianKernelSizeDefaultValue, MedianKernelSizeMinValue, MedianKernelSizeMaxValue, ParityType.Odd, true, null, false, false, null, MedianKernelSizePosition)
            };

        /// <inheritdoc/>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for default values.
        /// </summary>
        public BlurredBackgroundRemovalParameters()
        {
            DilatationKernelSize = DilatationKernelSizeDefaultValue;
            MedianKernelSize = MedianKernelSizeDefaultValue;
        }

        /// <summary>
        /// Constructor for custom values.
        /// </summary>
        /// <param name="dilatationKernelSize">Dilatation kernel size</param>
        /// <param name="medianKernelSize">Median blur kernel size</param>
        public BlurredBackgroundRemovalParameters(byte dilatationKernelSize, byte medianKernelSize) 
        {
            // Validate upper and lower limit
            ValidateParameterRange("dilatationSize", dilatationKernelSize, DilatationKernelSizeMinValue, DilatationKernelSizeMaxValue);
            // Both values are checked for range and odd parity before either property is set; a
            // value such as 10 passes the 1..19 range but is even.
            ValidateOddState("dilatationSize", dilatationKernelSize);

            ValidateParameterRange(nameof(medianKernelSize), medianKernelSize, MedianKernelSizeMinValue, MedianKernelSizeMaxValue);
            ValidateOddState(nameof(medianKernelSize), medianKernelSize);

            DilatationKernelSize = dilatationKernelSize;
            MedianKernelSize = medianKernelSize;
        }

        #endregion

        #region Methods

        /// <inheritdoc cref="VisionPreprocessParameters.LoadParameters(IReadOnlyList{PreprocessParamValue})"/>
        /// <inheritdoc cref="VisionPreprocessParameters.CopyBaseParameterProperties"/>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Reads by fixed position, so the list needs at least two entries in catalog order;
            // values parse as byte, widen into the int properties, and are not re-validated here.
            DilatationKernelSize = paramList[DilatationKernelSizePosition].Value.Parse<byte>();
            MedianKernelSize = paramList[MedianKernelSizePosition].Value.Parse<byte>();
        }

        #endregion
    }
}
