/*
 * Describes a local binarization step that uses Emgu CV's LocalBinarizationMethods choice together
 * with a window size, a maximum output value and a delta. The defaults are a window of 21, 255,
 * -0.15 and Sauvola. The second constructor checks every argument before assigning it.
 * LoadParameters instead parses a stored list by the Position constants, which also order the
 * static catalog shared by all instances.
 */
using Emgu.CV.XImgproc;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class LocalVarianceThresholdParameters : VisionPreprocessParameters
{
    //Defaults
    public const byte KernelSizeDefaultValue = 21;
    public const double MaxValuePropertyDefaultValue = 255;
    public const double DeltaDefaultValue = -0.15;
    public const LocalBinarizationMethods OperationDefaultValue = LocalBinarizationMethods.Sauvola;

    //Params
    public const int KernelSizePosition = 0;
    public const int MaxValuePropertyPosition = 1;
    public const int DeltaPosition = 2;
    /// <summary>
    /// The operation sits last here, at index 3, unlike the classes that place their operation
    /// first.
    /// </summary>
    public const int OperationPosition = 3;

    public const int KernelSizeMinValue = 3;
    public const int KernelSizeMaxValue = 255;
    public const int MaxValuePropertyMinValue = 1;
    public const int MaxValuePropertyMaxValue = 255;
    /// <summary>
    /// The delta bounds are whole numbers but Delta is a double, so fractional values such as the
    /// default -0.15 are accepted as long as they lie within -10 to 10.
    /// </summary>
    public const int DeltaMinValue = -10;
    public const int DeltaMaxValue = 10;

    #region Constructors
    public LocalVarianceThresholdParameters()
    {
        KernelSize = KernelSizeDefaultValue;
        MaxValue = MaxValuePropertyDefaultValue;
        Delta = DeltaDefaultValue;
        Operation = OperationDefaultValue;
    }

    /// <summary>
    /// Checks run in this order: the enum, the kernel range, the maxValue range, the delta range,
    /// then kernel oddness. Properties are set only after every check call returns. Example: a
    /// kernelSize of 20 passes the 3 to 255 range but is then caught by the oddness check. Because
    /// the argument is a byte, a value above 255 cannot be passed at all.
    /// </summary>
    public LocalVarianceThresholdParameters(byte kernelSize,
        double maxValue,
        double delta,
        LocalBinarizationMethods operation)
    {
        ValidateEnumValue(operation);
            ValidateParameterRange(nameof(kernelSize),
            kernelSize,
            KernelSizeMinValue,
            KernelSizeMaxValue);
        ValidateParameterRange(nameof(maxValue),
            maxValue,
            MaxValuePropertyMinValue,
            MaxValuePropertyMaxValue);
        ValidateParameterRange(nameof(delta),
            delta,
            DeltaMinValue,
            DeltaMaxValue);
        ValidateOddState(nameof(kernelSize), kernelSize);

        KernelSize = kernelSize;
        MaxValue = maxValue;
        Delta = delta;
        Operation = operation;
    }
    #endregion

    #region Properties
    public byte KernelSize { get; protected set; }
    public double MaxValue { get; protected set; }
    public double Delta { get; protected set; }
    public LocalBinarizationMethods Operation { get; protected set; }
    #endregion

    #region Static Instances
    /// <summary>
    /// The kernel entry declares odd parity, matching ValidateOddState in the constructor. Both
    /// maxValue and delta are declared Double so that fractional values are allowed.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("kernelSize",
            DataType.Int32,
            KernelSizeDefaultValue,
            KernelSizeMinValue,
            KernelSizeMaxValue,
            ParityType.Odd,
            true,
            position: KernelSizePosition),

        new("maxValue",
            DataType.Double,
            MaxValuePropertyDefaultValue,
            MaxValuePropertyMinValue,
            MaxValuePropertyMaxValue,
            ParityType.None,
            true,
            position: MaxValuePropertyPosition),

        new("delta",
            DataType.Double,
            DeltaDefaultValue,
            DeltaMinValue,
            DeltaMaxValue,
            ParityType.None,
            true,
            position: DeltaPosition),

        new("operation",
            DataType.Enum,
            OperationDefaultValue,
            null,
            null,
            ParityType.None,
            true,
            typeof(LocalBinarizationMethods),
            position: OperationPosition)
    };
    #endregion

    #region Virtual Methods

    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    #endregion

    #region Protected Methods

    /// <summary>
    /// Needs at least four values, read at indexes 0 to 3. Values are taken as parsed, without the
    /// range and oddness checks the constructor applies.
    /// </summary>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        KernelSize = paramList[KernelSizePosition].Value.Parse<byte>();
        MaxValue = paramList[MaxValuePropertyPosition].Value.Parse<double>();
        Delta = paramList[DeltaPosition].Value.Parse<double>();
        Operation = paramList[OperationPosition].Value.Parse<LocalBinarizationMethods>();
    }
    #endregion
}
