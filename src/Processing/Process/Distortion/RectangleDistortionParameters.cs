/*
 * Holds the three settings of the rectangle distortion check: whether to binarize, the
 * binarization threshold and the largest accepted distortion angle. The static catalog gives each
 * setting its name, type, default, range and position. The position constants tie the catalog, the
 * defaults and LoadParameters together, so stored entry N always fills the same property. Clone
 * goes through the copy constructor.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Processing.Process.Distortion;

public class RectangleDistortionParameters : VisionProcessParameters
{
    /// <summary>
    /// Defaults used by the parameterless constructor and advertised in the catalog; binarization
    /// is off unless a stored value turns it on.
    /// </summary>
    public const bool ApplyBinaryThresholdDefaultValue = false;
    public const int ThresholdDefaultValue = 128;
    
    /// <summary>
    /// Index of each setting in the stored value list read by LoadParameters; changing one shifts
    /// which stored entry fills which property.
    /// </summary>
    public const int ApplyBinaryThresholdPosition = 0;
    public const int ThresholdPosition = 1;
    public const double MaxDistortionAngleDefaultValue = 5.0;
    public const int MaxDistortionAnglePosition = 2;
    
    /// <summary>
    /// The threshold range stops at byte.MaxValue because the processor casts Threshold to byte
    /// before use; the angle range is 0 to 45 degrees.
    /// </summary>
    public static readonly List<ParameterBase> ParameterCatalogStatic =
    [
        new ParameterBase(name: "binarize",
            dataType: DataType.Boolean,
            defaultValue: ApplyBinaryThresholdDefaultValue,
            minValue: false,
            maxValue: true,
            position: ApplyBinaryThresholdPosition
        ),

        new ParameterBase(name: "threshold",
            dataType: DataType.Int32,
            defaultValue: ThresholdDefaultValue,
            minValue: 0,
            maxValue: byte.MaxValue,
            position: ThresholdPosition
        ),

        new ParameterBase(name: "MaxAngle",
            dataType: DataType.Double,
            defaultValue: MaxDistortionAngleDefaultValue,
            minValue: 0.0,
            maxValue: 45.0,
            position: MaxDistortionAnglePosition,
            showUnits: true,
            units: "º"
        ),
    ];
    
    /// <summary>
    /// Setters are protected, so values change only through the constructors, LoadParameters or a
    /// derived class.
    /// </summary>
    public bool ApplyBinaryThreshold { get; protected set; }
    
    public int Threshold { get; protected set; }
    
    public double MaxDistortionAngle { get; protected set; }
    
    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
    
    public RectangleDistortionParameters()
    {
        ApplyBinaryThreshold = ApplyBinaryThresholdDefaultValue;
        Threshold = ThresholdDefaultValue;
        MaxDistortionAngle = MaxDistortionAngleDefaultValue;
    }

    /// <summary>
    /// Stores the values as given, with no check against the catalog ranges.
    /// </summary>
    public RectangleDistortionParameters(bool applyBinaryThreshold, int threshold, double maxDistortionAngle)
    {
        ApplyBinaryThreshold = applyBinaryThreshold;
        Threshold = threshold;
        MaxDistortionAngle = maxDistortionAngle;
    }

    public RectangleDistortionParameters(RectangleDistortionParameters basedOn)
    {
        ApplyBinaryThreshold = basedOn.ApplyBinaryThreshold;
        Threshold = basedOn.Threshold;
        MaxDistortionAngle = basedOn.MaxDistortionAngle;
    }

    /// <summary>
    /// Each value is picked by its position constant, so the list needs at least three entries or
    /// indexing throws.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        ArgumentNullException.ThrowIfNull(paramList);
        
        ApplyBinaryThreshold = paramList[ApplyBinaryThresholdPosition].Value.Parse<bool>();
        Threshold = paramList[ThresholdPosition].Value.Parse<int>();
        MaxDistortionAngle = paramList[MaxDistortionAnglePosition].Value.Parse<double>();
    }
    
    /// <summary>
    /// Copies all three values through the copy constructor, so later loads on either instance
    /// leave the other untouched.
    /// </summary>
    public override object Clone() => new RectangleDistortionParameters(this);
}
