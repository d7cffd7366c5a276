/*
 * Holds separate brightness, contrast and gamma settings for the red, green and blue channels,
 * nine values in all. The constructor sets each to its default, and LoadParameters overwrites them
 * by parsing the stored values at fixed indices. ParameterCatalogStatic describes the same nine
 * parameters with names, types, defaults and ranges. Positions group the values by channel, red
 * then green then blue, and within each channel brightness, contrast, gamma, so a value's index is
 * channel times three plus its kind; green contrast, for example, is 1 * 3 + 1 = 4.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;
using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    public class ContrastAndGammaCorrectionPerChannelParameters : VisionPreprocessParameters
    {
        #region Constantes
        public const int RedBrightnessDefaultValue = 0;
        public const double RedContrassDefaultValue = 1;
        public const double RedGammaDefaultValue = 1;
        public const int GreenBrightnessDefaultValue = 0;
        public const double GreenContrastDefaultValue = 1;
        public const double GreenGammaDefaultValue = 1;
        public const int BlueBrightnessDefaultValue = 0;
        public const double BlueContrastDefaultValue = 1;
        public const double BlueGammaDefaultValue = 1;

        /// <summary>
        /// Both LoadParameters and the catalog read these indices, so a change here moves the value
        /// in both; lists stored with the old order would then be read into the wrong properties.
        /// </summary>
        public const int RedBrightnessPosition = 0;
        public const int RedContrassPosition = 1;
        public const int RedGammaPosition = 2;
        public const int GreenBrightnessPosition = 3;
        public const int GreenContrastPosition = 4;
        public const int GreenGammaPosition = 5;
        public const int BlueBrightnessPosition = 6;
        public const int BlueContrastPosition = 7;
        public const int BlueGammaPosition = 8;
        #endregion
        #region Variables
        #endregion
        #region Propiedades
        public int RedBrightness { get; protected set; }
        public double RedContrass { get; protected set; }
        public double RedGamma { get; protected set; }
        public int GreenBrightness { get; protected set; }
        public double GreenContrast { get; protected set; }
        public double GreenGamma { get; protected set; }
        public int BlueBrightness { get; protected set; }
        public double BlueContrast { get; protected set; }
        public double BlueGamma { get; protected set; }


        /// <summary>
        /// Returns the one static catalog shared by all instances.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog { get => ParameterCatalogStatic; }
        #endregion
        #region Constructores
        /// <summary>
        /// Every channel starts at brightness 0 and contrast and gamma 1, the same defaults as the
        /// single-channel class.
        /// </summary>
        public ContrastAndGammaCorrectionPerChannelParameters()
        {
            RedBrightness = RedBrightnessDefaultValue;
            RedContrass = RedContrassDefaultValue;
            RedGamma = RedGammaDefaultValue;
            GreenBrightness = GreenBrightnessDefaultValue;
            GreenContrast = GreenContrastDefaultValue;
            GreenGamma = GreenGammaDefaultValue;
            BlueBrightness = BlueBrightnessDefaultValue;
            BlueContrast = BlueContrastDefaultValue;
            BlueGamma = BlueGammaDefaultValue;
        }
        #endregion
        #region Metodos Privados / Procedure
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Needs at least nine entries, up to index 8 for blue gamma; brightness values parse
            // as int and contrast and gamma as double.
            RedBrightness = paramList[RedBrightnessPosition].Value.Parse<int>();
            RedContrass = paramList[RedContrassPosition].Value.Parse<double>();
            RedGamma = paramList[RedGammaPosition].Value.Parse<double>();
            GreenBrightness = paramList[GreenBrightnessPosition].Value.Parse<int>();
            GreenContrast = paramList[GreenContrastPosition].Value.Parse<double>();
            GreenGamma = paramList[GreenGammaPosition].Value.Parse<double>();
            BlueBrightness = paramList[BlueBrightnessPosition].Value.Parse<int>();
            BlueContrast = paramList[BlueContrastPosition].Value.Parse<double>();
            BlueGamma = paramList[BlueGammaPosition].Value.Parse<double>();
        }

        /// <summary>
        /// Every channel gets the same bounds: brightness -255 to 255, contrast 0.1 to 60, gamma
        /// 0.1 to 20. LoadParameters parses values without consulting these bounds. Catalog names
        /// differ from the property names, and redContrast is paired with the RedContrass property
        /// only through RedContrassPosition, not by name.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("redBrightness", CommonModels.DataType.Int,RedBrightnessDefaultValue, Minimum: -255, Maximum: 255, Position: RedBrightnessPosition),
            new ParameterBase("redContrast", CommonModels.DataType.Double,RedContrassDefaultValue, Minimum: 0.1, Maximum: 60, Position: RedContrassPosition),
            new ParameterBase("redGamma", CommonModels.DataType.Double,RedGammaDefaultValue, Minimum: 0.1, Maximum: 20.0, Position: RedGammaPosition),
            new ParameterBase("greenBrightness", CommonModels.DataType.Int,GreenBrightnessDefaultValue, Minimum: -255, Maximum: 255, Position: GreenBrightnessPosition),
            new ParameterBase("greenContrast", CommonModels.DataType.Double,GreenContrastDefaultValue, Minimum: 0.1, Maximum: 60, Position: GreenContrastPosition),
            new ParameterBase("greenGamma", CommonModels.DataType.Double,GreenGammaDefaultValue, Minimum: 0.1, Maximum: 20.0, Position: GreenGammaPosition),
            new ParameterBase("blueBrightness", CommonModels.DataType.Int,BlueBrightnessDefaultValue, Minimum: -255, Maximum: 255, Position: BlueBrightnessPosition),
            new ParameterBase("blueContrast", CommonModels.DataType.Double,BlueContrastDefaultValue, Minimum: 0.1, Maximum: 60, Position: BlueContrastPosition),
            new ParameterBase("blueGamma", CommonModels.DataType.Double,BlueGammaDefaultValue, Minimum: 0.1, Maximum: 20.0, Position: BlueGammaPosition)
        };
        #endregion
    }
}
