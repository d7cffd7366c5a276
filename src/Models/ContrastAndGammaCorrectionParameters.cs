/*
 * Carries brightness, contrast and gamma settings for a preprocess step. Defaults come from the
 * constructor, and LoadParameters replaces them by parsing the stored values at the Position
 * indices. The static catalog describes the same three parameters with the same positions,
 * defaults and allowed ranges.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;
using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    public class ContrastAndGammaCorrectionParameters : VisionPreprocessParameters
    {
        #region Constantes
        public const int BrightnessDefaultValue = 0;
        public const double ContrastDefaultValue = 1;
        public const double GammaDefaultValue = 1;
        /// <summary>
        /// Order of the values in the loaded list and in the catalog: brightness first, then
        /// contrast, then gamma.
        /// </summary>
        public const int BrightnessPosition = 0;
        public const int ContrastPosition = 1;
        public const int GammaPosition = 2;
        #endregion
        #region Variables
        #endregion
        #region Propiedades
        public int Brightness { get; protected set; }
        public double Contrast { get; protected set; }
        public double Gamma { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog { get => ParameterCatalogStatic; }
        #endregion
        #region Constructores
        public ContrastAndGammaCorrectionParameters()
        {
            Brightness = BrightnessDefaultValue;
            Contrast = ContrastDefaultValue;
            Gamma = GammaDefaultValue;
        }
        #endregion
        #region Metodos Privados / Procedure
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Expects at least three entries; brightness parses as int, the other two as double.
            Brightness = paramList[BrightnessPosition].Value.Parse<int>();
            Contrast = paramList[ContrastPosition].Value.Parse<double>();
            Gamma = paramList[GammaPosition].Value.Parse<double>();
        }

        /// <summary>
        /// Brightness spans -255 to 255, contrast 0.1 to 60 and gamma 0.1 to 20; the constructor's
        /// defaults 0, 1 and 1 sit inside these ranges.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("brightness", CommonModels.DataType.Int, BrightnessDefaultValue, Minimum: -255, Maximum: 255, Position: BrightnessPosition),
            new ParameterBase("contrast", CommonModels.DataType.Double, ContrastDefaultValue, Minimum: 0.1, Maximum: 60.0, Position: ContrastPosition),
            new ParameterBase("gamma", CommonModels.DataType.Double, GammaDefaultValue, Minimum: 0.1, Maximum: 20.0, Position: GammaPosition)
        };
        #endregion
    }
}
