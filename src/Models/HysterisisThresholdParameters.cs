/*
 * Holds a lower and an upper byte threshold for a hysteresis thresholding step. The static catalog
 * declares both with defaults 100 and 200, a range of 0 to 255, and positions 0 and 1.
 * LoadParameters fills the properties from a stored value list by those same positions, while the
 * two-argument constructor validates values supplied in code.
 */
using System;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB;

using GALMEZA.Extensions;

using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models;

public class HysterisisThresholdParameters : VisionPreprocessParameters
{
    public const byte LowerThresholdDefaultValue = 100;
    public const byte UpperThresholdDefaultValue = 200;

    public const int LowerThresholdPosition = 0;
    public const int UpperThresholdPosition = 1;

    public const byte ThresholdMinValue = 0;
    public const byte ThresholdMaxValue = 255;

    /// <summary>
    /// Entry order and the Position constants must stay in step with the indices read in
    /// LoadParameters.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
        [
        new ParameterBase(
            "LowerThreshold",
            DataType.Byte,
            defaultValue: LowerThresholdDefaultValue,
            minValue: ThresholdMinValue,
            maxValue: ThresholdMaxValue,
            position: LowerThresholdPosition),
        new ParameterBase(
            "UpperThreshold",
            DataType.Byte,
            defaultValue: UpperThresholdDefaultValue,
            minValue: ThresholdMinValue,
            maxValue: ThresholdMaxValue,
            position: UpperThresholdPosition)
        ];

    public byte LowerThreshold { get; protected set; }
    public byte UpperThreshold { get; protected set; }

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    public HysterisisThresholdParameters() : base()
    {
        LowerThreshold = LowerThresholdDefaultValue;
        UpperThreshold = UpperThresholdDefaultValue;
    }

    /// <summary>
    /// Checks each threshold against 0–255, then checks the two together, before anything is
    /// assigned.
    /// </summary>
    public HysterisisThresholdParameters(byte lowerThreshold, byte upperThreshold) : base()
    {
        VisionPreprocessParameters.ValidateParameterRange(nameof(lowerThreshold), lowerThreshold, ThresholdMinValue, ThresholdMaxValue);
        VisionPreprocessParameters.ValidateParameterRange(nameof(upperThreshold), upperThreshold, ThresholdMinValue, ThresholdMaxValue);
        VisionPreprocessParameters.ValidateTwoParametersRange(nameof(lowerThreshold), lowerThreshold, nameof(upperThreshold), upperThreshold);
        LowerThreshold = lowerThreshold;
        UpperThreshold = upperThreshold;
    }

    /// <summary>
    /// Reads index 0 as the lower threshold and index 1 as the upper, so the list must hold at
    /// least two entries; unlike the constructor, no range checks run here.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        LowerThreshold = paramList[LowerThresholdPosition].Value.Parse<byte>();
        UpperThreshold = paramList[UpperThresholdPosition].Value.Parse<byte>();
    }
}
