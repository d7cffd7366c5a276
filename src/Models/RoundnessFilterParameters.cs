using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the roundness filter. The roundness ratio of an object is its area divided by the
/// area of its minimum enclosing circle: 1 for a disc, near 0 for a thin or irregular shape.
/// Objects whose ratio lies between the two limits are kept.
/// </summary>
public class RoundnessFilterParameters : VisionPreprocessParameters
{
    /// <summary>Default lower limit of the ratio.</summary>
    public const double MinRoundnessRatioDefaultValue = 0.7;
    /// <summary>Default upper limit of the ratio.</summary>
    public const double MaxRoundnessRatioDefaultValue = 1.0;

    /// <summary>Position of the lower limit in the stored value list.</summary>
    public const int MinRoundnessRatioPosition = 0;
    /// <summary>Position of the upper limit.</summary>
    public const int MaxRoundnessRatioPosition = 1;

    /// <summary>Smallest ratio.</summary>
    public const double RatioMinValue = 0.0;
    /// <summary>Largest ratio.</summary>
    public const double RatioMaxValue = 1.0;

    /// <summary>Catalog of the parameters, in position order.</summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("minRoundnessRatio", DataType.Double, MinRoundnessRatioDefaultValue, minValue: RatioMinValue, maxValue: RatioMaxValue, position: MinRoundnessRatioPosition),
        new("maxRoundnessRatio", DataType.Double, MaxRoundnessRatioDefaultValue, minValue: RatioMinValue, maxValue: RatioMaxValue, position: MaxRoundnessRatioPosition),
    };

    /// <summary>Objects less round than this are removed.</summary>
    public double MinRoundnessRatio { get; protected set; }

    /// <summary>Objects rounder than this are removed.</summary>
    public double MaxRoundnessRatio { get; protected set; }

    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>Parameters with the default values.</summary>
    public RoundnessFilterParameters()
    {
        MinRoundnessRatio = MinRoundnessRatioDefaultValue;
        MaxRoundnessRatio = MaxRoundnessRatioDefaultValue;
    }

    /// <inheritdoc />
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        MinRoundnessRatio = paramList[MinRoundnessRatioPosition].Value.Parse<double>();
        MaxRoundnessRatio = paramList[MaxRoundnessRatioPosition].Value.Parse<double>();
    }
}
