/*
 * Describes the one parameter of a plane-extraction preprocessing step. A static catalog declares
 * a single non-nullable enum entry at index 0, and LoadParameters reads that same index from a
 * stored value list into Backplane.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;

using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models;

public class ExtractPlaneParameters : VisionPreprocessParameters
{
    public const BackplaneType BackplaneTypeDefaultValue = BackplaneType.Value;
    public const int BackplaneTypePosition = 0;

    /// <summary>
    /// The entry's position must match the index LoadParameters reads; both use
    /// BackplaneTypePosition.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
        [
        new ParameterBase(
            "ep_plane",
            DataType.Enum,
            defaultValue: BackplaneType.Value,
            enumType: typeof(BackplaneType),
            canBeNull: false,
            position: BackplaneTypePosition)
        ];

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public BackplaneType Backplane { get; protected set; }

    public ExtractPlaneParameters() : base()
    {
        Backplane = BackplaneType.Value;
    }

    public ExtractPlaneParameters(BackplaneType backplaneType) : base()
    {
        Backplane = backplaneType;
    }

    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        // Index 0 of paramList must hold the enum text, which Parse converts to BackplaneType.
        Backplane = paramList[BackplaneTypePosition].Value.Parse<BackplaneType>();
    }
}
