/*
 * Holds lower and upper byte bounds for each of the red, green and blue channels plus an invert
 * flag, and exposes them to the base class through a static catalog of seven parameters. Values
 * come from the defaults, from the custom constructor after range checks, or from LoadParameters,
 * which reads a stored parameter list by the position constants. GetChannelParameters then splits
 * the colour settings into one single-channel GrayThresholdParameters per channel index, carrying
 * the shared invert flag into each.
 */
using System;
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Color threshold parameters.
    /// </summary>
    public class ColorThresholdParameters : VisionPreprocessParameters
    {
        #region Attributes

        /// <summary>
        /// Every channel defaults to the same band, 128 as lower and 200 as upper bound.
        /// </summary>
        public const byte RedLowerValueDefaultValue = 128;

        public const byte RedUpperValueDefaultValue = 200;

        public const byte GreenLowerValueDefaultValue = 128;

        public const byte GreenUpperValueDefaultValue = 200;

        public const byte BlueLowerValueDefaultValue = 128;

        public const byte BlueUpperValueDefaultValue = 200;

        public const bool InvertValuesDefaultValue = false;

        /// <summary>
        /// Positions 0 to 6 are the indices LoadParameters reads and the last argument of each
        /// catalog entry; they run red, green, blue, lower before upper, then the invert flag,
        /// unlike the blue-first order GetChannelParameters uses.
        /// </summary>
        public const int RedLowerValuePosition = 0;

        public const int RedUpperValuePosition = 1;

        public const int GreenLowerValuePosition = 2;

        public const int GreenUpperValuePosition = 3;

        public const int BlueLowerValuePosition = 4;

        public const int BlueUpperValuePosition = 5;

        public const int InvertValuesPosition = 6;

        // Absolute minimum and maximum values
        public const byte MinThresholdValue = 0;
        /// <summary>
        /// The bounds 0 and 255 span the whole byte range, so every channel bound may take any byte
        /// value.
        /// </summary>
        public const byte MaxThresholdValue = 255;

        #endregion

        #region Properties

        /// <summary>
        /// Each channel has its own pair of bounds; the setters are protected, so values change
        /// only through the constructors, LoadParameters or a subclass.
        /// </summary>
        public byte RedLowerValue { get; protected set; }
        public byte RedUpperValue { get; protected set; }

        public byte GreenLowerValue { get; protected set; }
        public byte GreenUpperValue { get; protected set; }

        public byte BlueLowerValue { get; protected set; }
        public byte BlueUpperValue { get; protected set; }

        /// <summary>
        /// Applies to all three channels at once, since GetChannelParameters passes the same flag
        /// into each per-channel object.
        /// </summary>
        public bool InvertValues { get; protected set; }

        /// <summary>
        /// Six byte entries share the 0..255 bounds and no parity rule; the Boolean entry for
        /// InvertValues passes null for its min and max.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic
            = new List<ParameterBase>()
            {
                // Constructor: name, dataType, defaultValue, minValue, maxValue, parityType, canBeModified, enumType, mustBeUnique, hasDynamicRange, ignoredValue 
                new ParameterBase("RedLower", DataType.Byte, RedLowerValueDefaultValue, MinThresholdValue, MaxThresholdValue, ParityType.None, true, null, false, false, null, RedLowerValuePosition),
                new ParameterBase("RedUpper", DataType.Byte, RedUpperValueDefaultValue, MinThresholdValue, MaxThresholdValue, ParityType.None, true, null, false, false, null, RedUpperValuePosition),

                new ParameterBase("GreenLower", DataType.Byte, GreenLowerValueDefaultValue, MinThresholdValue, MaxThresholdValue, ParityType.None, true, null, false, false, null, GreenLowerValuePosition),
                new ParameterBase("GreenUpper", DataType.Byte, GreenUpperValueDefaultValue, MinThresholdValue, MaxThresholdValue, ParityType.None, true, null, false, false, null, GreenUpperValuePosition),

                new ParameterBase("BlueLower", DataType.Byte, BlueLowerValueDefaultValue, MinThresholdValue, MaxThresholdValue, ParityType.None, true, null, false, false, null, BlueLowerValuePosition),
                new ParameterBase("BlueUpper", DataType.Byte, BlueUpperValueDefaultValue, MinThresholdValue, MaxThresholdValue, ParityType.None, true, null, false, false, null, BlueUpperValuePosition),

                new ParameterBase("InvertValues", DataType.Boolean, InvertValuesDefaultValue, null, null, ParityType.None, true, null, false, false, null, InvertValuesPosition)
            };

        /// <inheritdoc/>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for default values.
        /// </summary>
        public ColorThresholdParameters()
        {
            // The parameterless constructor assigns the constants directly, without calling the
            // validators.
            RedLowerValue = RedLowerValueDefaultValue;
            RedUpperValue = RedUpperValueDefaultValue;
            GreenLowerValue = GreenLowerValueDefaultValue;
            GreenUpperValue = GreenUpperValueDefaultValue;
            BlueLowerValue = BlueLowerValueDefaultValue;
            BlueUpperValue = BlueUpperValueDefaultValue;

            InvertValues = InvertValuesDefaultValue;
        }

        /// <summary>
        /// Constructor for custom values.
        /// </summary>
        /// <param name="redLowerValue">Red channel lower value</param>
        /// <param name="redUpperValue">Red channel upper value</param>
        /// <param name="greenLowerValue">Green channel lower value</param>
        /// <param name="greenUpperValue">Green channel upper value</param>
        /// <param name="blueLowerValue">Blue channel lower value</param>
        /// <param name="blueUpperValue">Blue channel upper value</param>
        /// <param name="invertValues">Invert thresholded values</param>
        public ColorThresholdParameters(byte redLowerValue, byte redUpperValue, byte greenLowerValue, byte greenUpperValue, byte blueLowerValue, byte blueUpperValue, bool invertValues)
        {
            // Validate lower and upper limits
            ValidateParameterRange(nameof(redLowerValue), redLowerValue, MinThresholdValue, MaxThresholdValue);
            // Each of the six bounds is checked against the 0..255 limits before any property is
            // set; the invert flag takes no check.
            ValidateParameterRange(nameof(redUpperValue), redUpperValue, MinThresholdValue, MaxThresholdValue);

            ValidateParameterRange(nameof(greenLowerValue), greenLowerValue, MinThresholdValue, MaxThresholdValue);
            ValidateParameterRange(nameof(greenUpperValue), greenUpperValue, MinThresholdValue, MaxThresholdValue);

            ValidateParameterRange(nameof(blueLowerValue), blueLowerValue, MinThresholdValue, MaxThresholdValue);
            ValidateParameterRange(nameof(blueUpperValue), blueUpperValue, MinThresholdValue, MaxThresholdValue);

            RedLowerValue = redLowerValue;
            RedUpperValue = redUpperValue;

            GreenLowerValue = greenLowerValue;
            GreenUpperValue = greenUpperValue;

            BlueLowerValue = blueLowerValue;
            BlueUpperValue = blueUpperValue;

            InvertValues = invertValues;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Load the parameter list to the respective class properties
        /// </summary>
        /// <param name="paramList">IReadOnlyList of generic properties</param>
        /// <inheritdoc cref="VisionPreprocessParameters.CopyBaseParameterProperties" />
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Parses by fixed position, so the list must hold at least seven entries in catalog
            // order; entries 0 to 5 parse as byte and entry 6 as bool, and no range check is
            // repeated here.
            RedLowerValue = paramList[RedLowerValuePosition].Value.Parse<byte>();
            RedUpperValue = paramList[RedUpperValuePosition].Value.Parse<byte>();

            GreenLowerValue = paramList[GreenLowerValuePosition].Value.Parse<byte>();
            GreenUpperValue = paramList[GreenUpperValuePosition].Value.Parse<byte>();

            BlueLowerValue = paramList[BlueLowerValuePosition].Value.Parse<byte>();
            BlueUpperValue = paramList[BlueUpperValuePosition].Value.Parse<byte>();

            InvertValues = paramList[InvertValuesPosition].Value.Parse<bool>();
        }

        /// <summary>
        /// Builds a fresh single-channel parameter object on each call; with default values, index
        /// 2 yields red bounds 128 and 200 with invert false.
        /// </summary>
        public GrayThresholdParameters GetChannelParameters(int channelIdx)
        {
            GrayThresholdParameters parameters;

            // Index 0 maps to blue and 2 to red, the reverse of the property and catalog order, so
            // a caller indexing channels red-first gets the blue bounds at index 0.
            switch (channelIdx)
            {
                case 0:
                    parameters = new GrayThresholdParameters(BlueLowerValue, BlueUpperValue, InvertValues);
                    break;

                case 1:
                    parameters = new GrayThresholdParameters(GreenLowerValue, GreenUpperValue, InvertValues);
                    break;

                case 2:
                    parameters = new GrayThresholdParameters(RedLowerValue, RedUpperValue, InvertValues);
                    break;

                // Any index outside 0..2, such as -1 or 3, throws ArgumentOutOfRangeException
                // naming channelIdx instead of returning a value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(channelIdx), "Channel index must be between 0 and 2.");
            }

            return parameters;
        }

        #endregion
    }
}
