/*
 * Holds the settings for a binarize preprocessing step: a byte threshold, an invert flag and a
 * flag for using an optimal threshold. A catalog describes each setting's name, type, default and
 * position. LoadParameters fills the properties from a value list by those positions, so catalog
 * order and the position constants must agree.
 */
using System.Collections.Generic;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class BinarizeParameters : VisionPreprocessParameters
{
    public const byte ThresholdDefaultValue = 128;

    public const bool InvertDefaultValue = false;

    public const bool UseOptimalThresholdDefaultValue = true;

    public byte Threshold { get; protected set; }

    public bool Invert { get; protected set; }

    public bool UseOptimalThreshold { get; protected set; }

    public byte MaxThresholdValue => byte.MaxValue;

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog
        => ParameterCatalogStatic;

    /// <summary>
    /// Threshold spans the full byte range 0 to 255, matching MaxThresholdValue.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic
        = new List<ParameterBase>
        {
            new ParameterBase("threshold", DataType.Byte, ThresholdDefaultValue, minValue: byte.MinValue, maxValue: byte.MaxValue, position: ThresholdPosition),
            new ParameterBase("invert", DataType.Boolean, InvertDefaultValue, position: InvertPosition),
            new ParameterBase("useOptimalThreshold", DataType.Boolean, UseOptimalThresholdDefaultValue, position: UseOptimalThresholdPosition),
        };

    /// <summary>
    /// These indexes select entries in the list passed to LoadParameters.
    /// </summary>
    public const int ThresholdPosition = 0;

    public const int InvertPosition = 1;

    public const int UseOptimalThresholdPosition = 2;

    /// <summary>
    /// Gives threshold 128, no inversion and optimal threshold on.
    /// </summary>
    public BinarizeParameters()
    {
        Threshold = ThresholdDefaultValue;
        Invert = InvertDefaultValue;
        UseOptimalThreshold = UseOptimalThresholdDefaultValue;
    }

    private BinarizeParameters(byte threshold, bool invert, bool useOptimalThreshold)
    {
        Threshold = threshold;
        Invert = invert;
        UseOptimalThreshold = useOptimalThreshold;
    }

    /// <summary>
    /// An explicit threshold turns the optimal threshold off, so new BinarizeParameters(200, true)
    /// has UseOptimalThreshold false.
    /// </summary>
    public BinarizeParameters(byte threshold, bool invert)
        : this(threshold, invert, false)
    { }

    /// <summary>
    /// Threshold stays 0 here because the optimal-threshold flag is set.
    /// </summary>
    public static BinarizeParameters GetOptimalThresholdParameters(bool invertValues)
        => new BinarizeParameters(default, invertValues, true);

    /// <summary>
    /// The list needs entries at indexes 0, 1 and 2.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        Threshold = paramList[ThresholdPosition].Value.Parse<byte>();
        Invert = paramList[InvertPosition].Value.Parse<bool>();
        UseOptimalThreshold = paramList[UseOptimalThresholdPosition].Value.Parse<bool>();
    }
}
