/*
 * Holds the settings of a skew correction step: whether to dilate, the dilation kernel size and
 * whether to invert. Values come from one of three sources: the defaults, a constructor that
 * derives the dilation flag from an optional size, or a position-indexed list of stored values.
 * The static catalog records each setting's type, default, limits, odd parity for the size and the
 * list position that LoadParameters reads.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
    public class SkewCorrectionParameters : VisionPreprocessParameters
    {
        #region constants

        public const bool ApplyDilatationDefaultValue = false;
        public const int DilatationSizeDefaultValue = 3;
        public const bool InvertDefaultValue = false;

        /// <summary>
        /// List positions used by LoadParameters; each one equals the position given to the same
        /// setting in the catalog.
        /// </summary>
        public const int ApplyDilatationPosition = 0;
        public const int DilatationSizePosition = 1;
        public const int InvertPosition = 2;

        /// <summary>
        /// Limits for the dilation size, used both by the constructor checks and by the
        /// dilatationSize catalog entry.
        /// </summary>
        public const int DilatationMinValue = 3;
        public const int DilatationMaxValue = 7;
        #endregion

        #region public properties

        #region dynamic

        public bool ApplyDilatation { get; protected set; }

        public int DilatationSize { get; protected set; }

        public bool Invert { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #endregion

        #region Constructor

        public SkewCorrectionParameters() : base()
        {
            ApplyDilatation = ApplyDilatationDefaultValue;
            DilatationSize = DilatationSizeDefaultValue;
            Invert = InvertDefaultValue;
        }

        public SkewCorrectionParameters(bool invert, int? dilatationSizeNullable = null) : base()
        {
            // A size is checked only when one is given; for example, 5 is sent to the range check
            // with limits 3 and 7 and then to the odd-value check.
            if (dilatationSizeNullable is int dilatationSize)
            {
                ValidateParameterRange(nameof(dilatationSizeNullable), dilatationSize, DilatationMinValue, DilatationMaxValue);
                ValidateOddState(nameof(dilatationSizeNullable), dilatationSize);
            }
            
            // Dilation is switched on exactly when a size is supplied; with no size,
            // ApplyDilatation is false and DilatationSize is 0, not the default of 3.
            ApplyDilatation = dilatationSizeNullable.HasValue;
            DilatationSize = dilatationSizeNullable is int dilatationSize1 ? dilatationSize1 : default;
            Invert = invert;
        }

        #endregion

        #region static

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
            new List<ParameterBase>()
            {
                {new ParameterBase("applyDilatation",DataType.Boolean,ApplyDilatationDefaultValue,null,null,ParityType.None,true,null,false,false,null,ApplyDilatationPosition)},
                {new ParameterBase("dilatationSize",DataType.Int32,DilatationSizeDefaultValue,DilatationMinValue,DilatationMaxValue,ParityType.Odd,true,null,false,false,null,DilatationSizePosition)},
                {new ParameterBase("invert",DataType.Boolean,InvertDefaultValue,null,null,ParityType.None,true,null,false,false,null,InvertPosition)},
            };

        #endregion

        #region protected methods

        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // Three entries are read at positions 0 to 2, so the list needs at least three; the
            // values are parsed without the range and odd checks the constructor applies.
            ApplyDilatation = paramList[ApplyDilatationPosition].Value.Parse<bool>();
            DilatationSize = paramList[DilatationSizePosition].Value.Parse<int>();
            Invert = paramList[InvertPosition].Value.Parse<bool>();
        }
        #endregion
    }
}
