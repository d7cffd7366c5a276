/*
 * Holds the lower and upper gray-level thresholds and an invert flag for a threshold preprocessing
 * step. Values come from one of three places: the defaults of 128, 200 and false, the constructor
 * that checks its arguments, or LoadParameters. LoadParameters reads a stored list by the Position
 * constants, and those constants also set the order of the static catalog entries.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class GrayThresholdParameters : VisionPreprocessParameters
{
    //Defaults
    public const byte LowerThresholdDefaultValue = 128;
    public const byte UpperThresholdDefaultValue = 200;
    public const bool InvertValuesDefaultValue = false;

    //Params
    public const int LowerThresholdPosition = 0;
    public const int UpperThresholdPosition = 1;
    public const int InvertValuesPosition = 2;

    /// <summary>
    /// The bounds 0 and 255 span the whole byte range and are used both by the constructor checks
    /// and by the catalog entries.
    /// </summary>
    public const byte MinThresholdValue = 0;
    public const byte MaxThresholdValue = byte.MaxValue;

    #region Constructors
    public GrayThresholdParameters()
    {
        LowerThreshold = LowerThresholdDefaultValue;
        UpperThreshold = UpperThresholdDefaultValue;
        InvertValues = InvertValuesDefaultValue;
    }

    public GrayThresholdParameters(byte lowerThreshold,
        byte upperThreshold,
        bool invertValues)
    {
        // Each threshold is checked on its own against 0 to 255, and the properties are assigned
        // only after both check calls return.
        ValidateParameterRange(nameof(lowerThreshold),
            lowerThreshold,
            MinThresholdValue,
            MaxThresholdValue);

        ValidateParameterRange(nameof(upperThreshold),
            upperThreshold,
            MinThresholdValue,
            MaxThresholdValue);
        LowerThreshold = lowerThreshold;
        UpperThreshold = upperThreshold;
        InvertValues = invertValues;
    }
    #endregion

    #region Properties
    public byte LowerThreshold { get; protected set; }
    public byte UpperThreshold { get; protected set; }
    public bool InvertValues { get; protected set; }
    #endregion

    #region Static Instances
    /// <summary>
    /// Entry names come from nameof, so they read "LowerThreshold", "UpperThreshold" and
    /// "InvertValues" and change if the properties are renamed. This differs from the camel-case
    /// literals used by the other parameter classes.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new(nameof(LowerThreshold),
            DataType.Int32,
            LowerThresholdDefaultValue,
            MinThresholdValue,
            MaxThresholdValue,
            ParityType.None,
            true,
            position: LowerThresholdPosition),

        new(nameof(UpperThreshold),
            DataType.Int32,
            UpperThresholdDefaultValue,
            MinThresholdValue,
            MaxThresholdValue,
            ParityType.None,
            true,
            position: UpperThresholdPosition),

        new(nameof(InvertValues),
            DataType.Boolean,
            InvertValuesDefaultValue,
            null,
            null,
            ParityType.None,
            true,
            position: InvertValuesPosition)
    };
    
    #endregion

    #region Virtual Methods
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
    #endregion

    #region Protected Methods
    /// <summary>
    /// Expects at least three values in position order. Each one is parsed straight into its
    /// property type, and this method applies no range check.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        LowerThreshold = paramList[LowerThresholdPosition].Value.Parse<byte>();
        UpperThreshold = paramList[UpperThresholdPosition].Value.Parse<byte>();
        InvertValues = paramList[InvertValuesPosition].Value.Parse<bool>();
    }
    #endregion
}
