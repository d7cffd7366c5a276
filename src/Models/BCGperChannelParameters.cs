using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters for the per-channel BCG filter.
    /// </summary>
    public class BCGperChannelParameters : VisionPreprocessParameters
    {
        /// <summary>
        /// The default red brightness value.
        /// </summary>
        public const int RedBrightnessDefaultValue = 0;

        /// <summary>
        /// The default red contrast value.
        /// </summary>
        public const double RedContrastDefaultValue = 1.0;

        /// <summary>
        /// The default red gamma value.
        /// </summary>
        public const double RedGammaDefaultValue = 1.0;

        /// <summary>
        /// The default green brightness value.
        /// </summary>
        public const int GreenBrightnessDefaultValue = 0;

        /// <summary>
        /// The default green contrast value.
        /// </summary>
        public const double GreenContrastDefaultValue = 1.0;

        /// <summary>
        /// The default green gamma value.
        /// </summary>
        public const double GreenGammaDefaultValue = 1.0;

        /// <summary>
        /// The default blue brightness value.
        /// </summary>
        public const int BlueBrightnessDefaultValue = 0;

        /// <summary>
        /// The default blue contrast value.
        /// </summary>
        public const double BlueContrastDefaultValue = 1.0;

        /// <summary>
        /// The default blue gamma value.
        /// </summary>
        public const double BlueGammaDefaultValue = 1.0;

        /// <summary>
        /// The zero-based position where the Red Brightness parameter is located.
        /// </summary>
        public const int RedBrightnessPosition = 0;

        /// <summary>
        /// The zero-based position where the Red Contrast parameter is located.
        /// </summary>
        public const int RedContrastPosition = 1;

        /// <summary>
        /// The zero-based position where the Red Gamma parameter is located.
        /// </summary>
        public const int RedGammaPosition = 2;

        /// <summary>
        /// The zero-based position where the Green Brightness parameter is located.
        /// </summary>
        public const int GreenBrightnessPosition = 3;

        /// <summary>
        /// The zero-based position where the Green Contrast parameter is located.
        /// </summary>
        public const int GreenContrastPosition = 4;

        /// <summary>
        /// The zero-based position where the Green Gamma parameter is located.
        /// </summary>
        public const int GreenGammaPosition = 5;

        /// <summary>
        /// The zero-based position where the Blue Brightness parameter is located.
        /// </summary>
        public const int BlueBrightnessPosition = 6;

        /// <summary>
        /// The zero-based position where the Blue Contrast parameter is located.
        /// </summary>
        public const int BlueContrastPosition = 7;

        /// <summary>
        /// The zero-based position where the Blue Gamma parameter is located.
        /// </summary>
        public const int BlueGammaPosition = 8;

        /// <summary>
        /// The minimum brightness value.
        /// </summary>
        public const int BrightnessMinValue = -255;

        /// <summary>
        /// The maximum brightness value.
        /// </summary>
        public const int BrightnessMaxValue = 255;

        /// <summary>
        /// The minimum contrast value.
        /// </summary>
        public const double ContrastMinValue = 0.1;

        /// <summary>
        /// The maximum contrast value.
        /// </summary>
        public const double ContrastMaxValue = 60.0;

        /// <summary>
        /// The minimum gamma value.
        /// </summary>
        public const double GammaMinValue = 0.1;

        /// <summary>
        /// The maximum gamma value.
        /// </summary>
        public const double GammaMaxValue = 20.0;

        /// <summary>
        /// The red brightness of the filter.
        /// </summary>
        public int RedBrightness { get; protected set; }

        /// <summary>
        /// The red contrast of the filter.
        /// </summary>
        public double RedContrast { get; protected set; }

        /// <summary>
        /// The red gamma of the filter.
        /// </summary>
        public double RedGamma { get; protected set; }

        /// <summary>
        /// The green brightness of the filter.
        /// </summary>
        public int GreenBrightness { get; protected set; }

        /// <summary>
        /// The green contrast of the filter.
        /// </summary>
        public double GreenContrast { get; protected set; }

        /// <summary>
        /// The green gamma of the filter.
        /// </summary>
        public double GreenGamma { get; protected set; }

        /// <summary>
        /// The blue brightness of the filter.
        /// </summary>
        public int BlueBrightness { get; protected set; }

        /// <summary>
        /// The blue contrast of the filter.
        /// </summary>
        public double BlueContrast { get; protected set; }

        /// <summary>
        /// The blue gamma of the filter.
        /// </summary>
        public double BlueGamma { get; protected set; }

        /// <summary>
        /// The static parameter catalog.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("redBrightness", DataType.Int32, RedBrightnessDefaultValue, BrightnessMinValue, BrightnessMaxValue),
            new ParameterBase("redContrast", DataType.Double, RedContrastDefaultValue, ContrastMinValue, ContrastMaxValue, position: RedContrastPosition),
            new ParameterBase("redGamma", DataType.Double, RedGammaDefaultValue, GammaMinValue, GammaMaxValue, position: RedGammaPosition),
            new ParameterBase("greenBrightness", DataType.Int32, GreenBrightnessDefaultValue, BrightnessMinValue, BrightnessMaxValue, position: GreenBrightnessPosition),
            new ParameterBase("greenContrast", DataType.Double, GreenContrastDefaultValue, ContrastMinValue, ContrastMaxValue, position: GreenContrastPosition),
            new ParameterBase("greenGamma", DataType.Double, GreenGammaDefaultValue, GammaMinValue, GammaMaxValue, position: GreenGammaPosition),
            new ParameterBase("blueBrightness", DataType.Int32, BlueBrightnessDefaultValue, BrightnessMinValue, BrightnessMaxValue, position: BlueBrightnessPosition),
            new ParameterBase("blueContrast", DataType.Double, BlueContrastDefaultValue, ContrastMinValue, ContrastMaxValue, position: BlueContrastPosition),
            new ParameterBase("blueGamma", DataType.Double, BlueGammaDefaultValue, GammaMinValue, GammaMaxValue, position: BlueGammaPosition)
        };

        /// <summary>
        /// Gets the parameter catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BCGperChannelParameters() : base()
        {
            // Every channel starts at brightness 0, contrast 1.0 and gamma 1.0, the same as the
            // single-channel BCG defaults.
            RedBrightness = RedBrightnessDefaultValue;
            RedContrast = RedContrastDefaultValue;
            RedGamma = RedGammaDefaultValue;
            GreenBrightness = GreenBrightnessDefaultValue;
            GreenContrast = GreenContrastDefaultValue;
            GreenGamma = GreenGammaDefaultValue;
            BlueBrightness = BlueBrightnessDefaultValue;
            BlueContrast = BlueContrastDefaultValue;
            BlueGamma = BlueGammaDefaultValue;
        }

        /// <summary>
        /// Constructor where the parameter list is manually defined.
        /// </summary>
        /// <param name="redB">The red channel brightness.</param>
        /// <param name="redC">The red channel contrast.</param>
        /// <param name="redG">The red channel gamma.</param>
        /// <param name="greenB">The green channel brightness.</param>
        /// <param name="greenC">The green channel contrast.</param>
        /// <param name="greenG">The green channel gamma.</param>
        /// <param name="blueB">The blue channel brightness.</param>
        /// <param name="blueC">The blue channel contrast.</param>
        /// <param name="blueG">The blue channel gamma.</param>
        public BCGperChannelParameters(int redB, double redC, double redG, int greenB, double greenC, double greenG, int blueB, double blueC, double blueG) : base()
        {
            // Validate red channel
            ValidateParameterRange(nameof(redB), redB, BrightnessMinValue, BrightnessMaxValue);
            // All three channels share the same limits: brightness -255 to 255, contrast 0.1 to 60
            // and gamma 0.1 to 20.
            ValidateParameterRange(nameof(redC), redC, ContrastMinValue, ContrastMaxValue);
            ValidateParameterRange(nameof(redG), redG, GammaMinValue, GammaMaxValue);
            // A channel's properties are assigned only after all three of its checks pass. Red is
            // checked and set first, then green, then blue.
            RedBrightness = redB;
            RedContrast = redC;
            RedGamma = redG;

            // Validate green channel
            ValidateParameterRange(nameof(greenB), greenB, BrightnessMinValue, BrightnessMaxValue);
            ValidateParameterRange(nameof(greenC), greenC, ContrastMinValue, ContrastMaxValue);
            ValidateParameterRange(nameof(greenG), greenG, GammaMinValue, GammaMaxValue);
            GreenBrightness = greenB;
            GreenContrast = greenC;
            GreenGamma = greenG;

            // Validate blue channel
            ValidateParameterRange(nameof(blueB), blueB, BrightnessMinValue, BrightnessMaxValue);
            ValidateParameterRange(nameof(blueC), blueC, ContrastMinValue, ContrastMaxValue);
            ValidateParameterRange(nameof(blueG), blueG, GammaMinValue, GammaMaxValue);
            BlueBrightness = blueB;
            BlueContrast = blueC;
            BlueGamma = blueG;
        }

        /// <summary>
        /// Protected function to load the filter parameters from a <see cref="PreprocessParamValue"/> list.
        /// </summary>
        /// <param name="paramList">The list of parameters to load from.</param>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Nine values are read by position, three per channel in red, green, blue order: red
            // at 0 to 2, green at 3 to 5 and blue at 6 to 8.
            RedBrightness = paramList[RedBrightnessPosition].Value.Parse<int>();
            RedContrast = paramList[RedContrastPosition].Value.Parse<double>();
            RedGamma = paramList[RedGammaPosition].Value.Parse<double>();
            GreenBrightness = paramList[GreenBrightnessPosition].Value.Parse<int>();
            GreenContrast = paramList[GreenContrastPosition].Value.Parse<double>();
            GreenGamma = paramList[GreenGammaPosition].Value.Parse<double>();
            BlueBrightness = paramList[BlueBrightnessPosition].Value.Parse<int>();
            BlueContrast = paramList[BlueContrastPosition].Value.Parse<double>();
            BlueGamma = paramList[BlueGammaPosition].Value.Parse<double>();
        }

        /// <summary>
        /// Get the specific filter's channel parameters
        /// </summary>
        /// <param name="channelIdx">The channel index between 3 values: 0 = Blue, 1 = Green, 2 = Red</param>
        /// <returns>BCG values for channel</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the channel index is not 0, 1 or 2.</exception>
        public BCGparameters GetChannelParameters(int channelIdx)
        {
            // The channel index runs blue, green, red, the reverse of the catalog's red-first
            // layout. For example, index 0 returns the values stored at positions 6 to 8.
            BCGparameters channelParameters;
            switch (channelIdx)
            {
                case 0:
                    // Each case builds a new BCGparameters through its checking constructor, so an
                    // out-of-range brightness or contrast throws here. Every call returns a fresh
                    // instance.
                    channelParameters = new BCGparameters(BlueBrightness, BlueContrast, BlueGamma);
                    break;
                case 1:
                    channelParameters = new BCGparameters(GreenBrightness, GreenContrast, GreenGamma);
                    break;
                case 2:
                    channelParameters = new BCGparameters(RedBrightness, RedContrast, RedGamma);
                    break;
                default:
                    // Any index other than 0, 1 or 2, including negative ones, throws instead of
                    // falling back to a channel.
                    throw new ArgumentOutOfRangeException(nameof(channelIdx), $"Channel index must be between 0 and 2.");
            }
            return channelParameters;
        }
    }
}
