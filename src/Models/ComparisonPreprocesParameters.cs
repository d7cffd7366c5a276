/*
 * Holds the settings for a comparison preprocess step: one operation and a red, green and blue
 * byte. The constructor fills them with the default constants. LoadParameters overwrites them from
 * a list of stored values read by fixed index. ParameterCatalog exposes a static description of
 * the same four parameters with names, types, defaults and ranges. The Position constants tie the
 * two together, so a value's index in the loaded list must equal its Position in the catalog.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;
using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    public class ComparisonPreprocesParameters : VisionPreprocessParameters
    {
        #region Constantes
        public const ComparisonOperation OperationDefaultValue = ComparisonOperation.GreaterOrEqual;
        public const byte RedDefaultValue = 0;
        public const byte GreenDefaultValue = 0;
        public const byte BlueDefaultValue = 0;
        /// <summary>
        /// Indices shared by LoadParameters and the catalog entries; changing one here moves that
        /// value in both places.
        /// </summary>
        public const int OperationPosition = 0;
        public const int RedPosition = 1;
        public const int GreenPosition = 2;
        public const int BluePosition = 3;
        #endregion
        #region Variables
        #endregion
        #region Propiedades
        public ComparisonOperation Operation { get; protected set; }
        public byte Red { get; protected set; }
        public byte Green { get; protected set; }
        public byte Blue { get; protected set; }

        /// <summary>
        /// Returns the single static catalog, shared by every instance.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog { get => ParameterCatalogStatic; }
        #endregion
        #region Constructores
        public ComparisonPreprocesParameters()
        {
            Operation = OperationDefaultValue;
            Red = RedDefaultValue;
            Green = GreenDefaultValue;
            Blue = BlueDefaultValue;
        }
        #endregion
        #region Metodos Privados / Procedure
        protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
        {
            // paramList needs at least four entries; each Value is parsed to the property's type,
            // the first one as a ComparisonOperation member.
            Operation = paramList[OperationPosition].Value.Parse<ComparisonOperation>();
            Red = paramList[RedPosition].Value.Parse<byte>();
            Green = paramList[GreenPosition].Value.Parse<byte>();
            Blue = paramList[BluePosition].Value.Parse<byte>();
        }

        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>()
        {
            new ParameterBase("operation", CommonModels.DataType.Operation, OperationDefaultValue, ObjType: typeof(ComparisonOperation), Position: OperationPosition),
            new ParameterBase("Red", CommonModels.DataType.Byte,RedDefaultValue, Minimum: byte.MinValue, Maximum: byte.MaxValue, Position: RedPosition),
            new ParameterBase("Green", CommonModels.DataType.Byte,GreenDefaultValue, Minimum: byte.MinValue, Maximum: byte.MaxValue, Position: GreenPosition),
            new ParameterBase("Blue", CommonModels.DataType.Byte,BlueDefaultValue, Minimum: byte.MinValue, Maximum: byte.MaxValue, Position: BluePosition)
        };
        #endregion
    }
}
