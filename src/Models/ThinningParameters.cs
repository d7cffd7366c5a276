/*
 * Holds the thinning algorithm choice, an Emgu CV ThinningTypes value. It starts as ZhangSuen and
 * is replaced by the stored value when parameters are loaded. The one-entry static catalog, named
 * operation, declares it as an enum-typed unsigned integer.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;
using System;
using System.Collections.Generic;
using Emgu.CV.XImgproc;

namespace GALMEZA.Vision.Core.Models
{
    public class ThinningParameters : VisionPreprocessParameters
    {
        #region constants

        public const ThinningTypes TypeDefaultValue = ThinningTypes.ZhangSuen;
        /// <summary>
        /// Index of the algorithm value in the list passed to LoadParameters.
        /// </summary>
        public const int TypePosition = 0;
        #endregion
        #region public properties

        #region dynamic

        public ThinningTypes Type { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #endregion

        #region Constructor

        public ThinningParameters() : base()
        {
            Type = TypeDefaultValue;
        }

        #endregion

        #region static

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            new List<ParameterBase>()
            {
                {new ParameterBase("operation",DataType.UInt32,TypeDefaultValue, null, null,ParityType.None,true,typeof(ThinningTypes))},
            };

        #endregion

        #region protected methods

        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Only element 0 is read; the list needs at least one entry, whose value is parsed
            // into ThinningTypes.
            Type = paramList[TypePosition].Value.Parse<ThinningTypes>();
        }

        #endregion

    }
}
