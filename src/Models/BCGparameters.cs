using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters for the BCG filter.
    /// </summary>
    public class BCGparameters : VisionPreprocessParameters
    {
        /// <summary>
        /// The default brightness value.
        /// </summary>
        public const int BrightnessDefaultValue = 0;

        /// <summary>
        /// The default contrast value.
        /// </summary>
        public const double ContrastDefaultValue = 1.0;

        /// <summary>
        /// The default gamma value.
        /// </summary>
        public const double GammaDefaultValue = 1.0;

        /// <summary>
        /// The zero-based position where the Brightness parameter is located.
        /// </summary>
        public const int BrightnessPosition = 0;

        /// <summary>
        /// The zero-based position where the Contrast parameter is located.
        /// </summary>
        public const int ContrastPosition = 1;

        /// <summary>
        /// The zero-based position where the Gamma parameter is located.
        /// </summary>
        public const int GammaPosition = 2;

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
        /// The brightness of the filter.
        /// </summary>
        public int Brightness { get; protected set; }

        /// <summary>
        /// The contrast of the filter.
        /// </summary>
        public double Contrast { get; protected set; }

        /// <summary>
        /// The gamma of the filter.
        /// </summary>
        public double Gamma { get; protected set; }

        /// <summary>
        /// The static parameter catalog.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("brightness", DataType.Int32, BrightnessDefaultValue, BrightnessMinValue, BrightnessMaxValue),
            new ParameterBase("contrast", DataType.Double, ContrastDefaultValue, ContrastMinValue, ContrastMaxValue, position: ContrastPosition),
            new ParameterBase("gamma", DataType.Double, GammaDefaultValue, GammaMinValue, GammaMaxValue, position: GammaPosition)
        };

        /// <summary>
        /// Gets the parameter catalog.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BCGparameters() : base()
        {
            // Defaults are brightness 0 within -255 to 255, contrast 1.0 within 0.1 to 60, and
            // gamma 1.0 within 0.1 to 20.
            Brightness = BrightnessDefaultValue;
            Contrast = ContrastDefaultValue;
            Gamma = GammaDefaultValue;
        }

        /// <summary>
        /// Constructor where the parameter list is manually defined.
        /// </summary>
        /// <param name="brightness">The filter's brightness.</param>
        /// <param name="contrast">The filter's contrast.</param>
        /// <param name="gamma">The filter's gamma.</param>
        public BCGparameters(int brightness, double contrast, double gamma) : base()
        {
            // Range checks run before any property is assigned.
            ValidateParameterRange(nameof(brightness), brightness, BrightnessMinValue, BrightnessMaxValue);
            ValidateParameterRange(nameof(contrast), contrast, ContrastMinValue, ContrastMaxValue);
            ValidateParameterRange(nameof(gamma), gamma, GammaMinValue, GammaMaxValue);

            Brightness = brightness;
            Contrast = contrast;
            Gamma = gamma;
        }

        /// <summary>
        /// Protected function to load the filter parameters from a <see cref="PreprocessParamValue"/> list.
        /// </summary>
        /// <param name="paramList">The list of parameters to load from.</param>
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Brightness is read as int, and contrast and gamma as double, from positions 0, 1 and
            // 2 in catalog order. A shorter list fails at the index.
            Brightness = paramList[BrightnessPosition].Value.Parse<int>();
            Contrast = paramList[ContrastPosition].Value.Parse<double>();
            Gamma = paramList[GammaPosition].Value.Parse<double>();
        }
    }
}
