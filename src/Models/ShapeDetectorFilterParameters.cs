using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the shape filter. Each object is measured by its minimum-area rectangle: the
/// length ratio is the long side over the short side, and the middle point angle is the direction
/// of the long side through the rectangle's middle point, in degrees from the image X axis
/// (counter-clockwise as seen on screen, 0 to 180). Objects at least as elongated as LengthRatio
/// and within AngleTolerance of MiddlePointAngle are kept.
/// </summary>
public class ShapeDetectorFilterParameters : VisionPreprocessParameters
{
    /// <summary>Default minimum length ratio.</summary>
    public const double LengthRatioDefaultValue = 2.0;
    /// <summary>Default direction.</summary>
    public const double MiddlePointAngleDefaultValue = 0.0;
    /// <summary>Default tolerance of the direction.</summary>
    public const double AngleToleranceDefaultValue = 10.0;

    /// <summary>Position of the length ratio in the stored value list.</summary>
    public const int LengthRatioPosition = 0;
    /// <summary>Position of the direction.</summary>
    public const int MiddlePointAnglePosition = 1;
    /// <summary>Position of the tolerance.</summary>
    public const int AngleTolerancePosition = 2;

    /// <summary>Smallest length ratio (a square).</summary>
    public const double LengthRatioMinValue = 1.0;
    /// <summary>Largest length ratio.</summary>
    public const double LengthRatioMaxValue = 100.0;
    /// <summary>Smallest direction.</summary>
    public const double MiddlePointAngleMinValue = 0.0;
    /// <summary>Largest direction.</summary>
    public const double MiddlePointAngleMaxValue = 180.0;
    /// <summary>Smallest tolerance.</summary>
    public const double AngleToleranceMinValue = 0.0;
    /// <summary>Largest tolerance (any direction).</summary>
    public const double AngleToleranceMaxValue = 90.0;

    /// <summary>Catalog of the parameters, in position order.</summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("lengthRatio", DataType.Double, LengthRatioDefaultValue, minValue: LengthRatioMinValue, maxValue: LengthRatioMaxValue, position: LengthRatioPosition),
        new("middlePointAngle", DataType.Double, MiddlePointAngleDefaultValue, minValue: MiddlePointAngleMinValue, maxValue: MiddlePointAngleMaxValue, position: MiddlePointAnglePosition),
        new("angleTolerance", DataType.Double, AngleToleranceDefaultValue, minValue: AngleToleranceMinValue, maxValue: AngleToleranceMaxValue, position: AngleTolerancePosition),
    };

    /// <summary>Minimum ratio of long side to short side.</summary>
    public double LengthRatio { get; protected set; }

    /// <summary>Expected direction of the long side, in degrees (0 to 180).</summary>
    public double MiddlePointAngle { get; protected set; }

    /// <summary>Largest accepted difference from MiddlePointAngle, in degrees.</summary>
    public double AngleTolerance { get; protected set; }

    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>Parameters with the default values.</summary>
    public ShapeDetectorFilterParameters()
    {
        LengthRatio = LengthRatioDefaultValue;
        MiddlePointAngle = MiddlePointAngleDefaultValue;
        AngleTolerance = AngleToleranceDefaultValue;
    }

    /// <inheritdoc />
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        LengthRatio = paramList[LengthRatioPosition].Value.Parse<double>();
        MiddlePointAngle = paramList[MiddlePointAnglePosition].Value.Parse<double>();
        AngleTolerance = paramList[AngleTolerancePosition].Value.Parse<double>();
    }
}
