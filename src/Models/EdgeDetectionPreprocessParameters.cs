/*
 * Describes the settings of an edge-detection preprocessing step: an operation choice, a kernel
 * size, an iteration count, and two Canny thresholds with an L2-gradient flag. The static catalog
 * gives each setting a name, data type, default, bounds, parity and position. LoadParameters fills
 * the properties from a stored value list by those same positions, so the Position constants tie
 * the two together. A new instance starts with the defaults, and only this class or a subclass can
 * change the properties afterwards.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class EdgeDetectionPreprocessParameters : VisionPreprocessParameters
{
    public const EdgeDetectionOperation OperationDefaultValue = EdgeDetectionOperation.Canny;
    public const byte KernelSizeDefaultValue = 3;
    public const int IterationsDefaultValue = 1;

    public const int KernelSizeMinValue = 3;
    public const int KernelSizeMaxValue = 7;

    /// <summary>
    /// Each position is both the index read in LoadParameters and the position of the matching
    /// catalog entry, so changing one without the other loads values into the wrong property.
    /// </summary>
    public const int OperationPosition = 0;
    public const int KernelSizePosition = 1;
    public const int IterationsPosition = 2;
    public const int CannyLowerThresholdPosition = 3;
    public const int CannyUpperThresholdPosition = 4;
    public const int CannyUseL2GradientPosition = 5;

    #region Constructors
    public EdgeDetectionPreprocessParameters()
    {
        Operation = OperationDefaultValue;
        KernelSize = KernelSizeDefaultValue;
        Iterations = IterationsDefaultValue;
        // These literals repeat the catalog defaults of 50 and 100, so a change must be made in
        // both places.
        CannyLowerThreshold = 50;
        CannyUpperThreshold = 100;
        CannyUseL2Gradient = false;
    }
    #endregion

    #region Properties
    public EdgeDetectionOperation Operation { get; protected set; }
    public byte KernelSize { get; protected set; }
    public int Iterations { get; protected set; }
    public byte CannyLowerThreshold { get; protected set; }
    public byte CannyUpperThreshold { get; protected set; }
    public bool CannyUseL2Gradient { get; protected set; }
    #endregion

    #region Static Instances
    /// <summary>
    /// Built once for the type and shared by every instance through ParameterCatalog. The
    /// kernel-size entry carries bounds 3 to 7 with odd parity, which leaves 3, 5 and 7 as the
    /// allowed sizes.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("operation",
            DataType.Enum,
            OperationDefaultValue,
            null,
            null,
            ParityType.None,
            true,
            typeof(EdgeDetectionOperation),
            position: OperationPosition),
        
        new("kernelSize",
            DataType.Int32,
            KernelSizeDefaultValue,
            KernelSizeMinValue,
            KernelSizeMaxValue,
            ParityType.Odd,
            true,
            null,
            position: KernelSizePosition),
        
        new("iterations",
            DataType.Int32,
            IterationsDefaultValue,
            1,
            byte.MaxValue,
            ParityType.None,
            true,
            position: IterationsPosition),

        new("cannyLowThresh",
            DataType.Int32,
            50,
            byte.MinValue,
            byte.MaxValue,
            ParityType.None,
            true,
            position: CannyLowerThresholdPosition),

        new("cannyUpThresh",
            DataType.Int32,
            100,
            byte.MinValue,
            byte.MaxValue,
            ParityType.None,
            true,
            position: CannyUpperThresholdPosition),

        new("cannyUseL2Gradient",
            DataType.Boolean,
            false,
            null,
            null,
            ParityType.None,
            true,
            position: CannyUseL2GradientPosition)
    };
    #endregion

    #region Virtual Methods
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
    #endregion

    #region Protected Methods
    /// <summary>
    /// Reads six entries by fixed index, so the list must hold at least six values in position
    /// order. A shorter list fails at the first missing index, after the earlier properties have
    /// already been overwritten. KernelSize and both thresholds are parsed as byte, although the
    /// catalog declares them Int32.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        Operation = paramList[OperationPosition].Value.Parse<EdgeDetectionOperation>();
        KernelSize = paramList[KernelSizePosition].Value.Parse<byte>();
        Iterations = paramList[IterationsPosition].Value.Parse<int>();
        CannyLowerThreshold = paramList[CannyLowerThresholdPosition].Value.Parse<byte>();
        CannyUpperThreshold = paramList[CannyUpperThresholdPosition].Value.Parse<byte>();
        CannyUseL2Gradient = paramList[CannyUseL2GradientPosition].Value.Parse<bool>();
    }
    #endregion
}
