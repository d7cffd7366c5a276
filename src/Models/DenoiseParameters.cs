using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Represents the parameters for a denoise preprocessing operation.
/// </summary>
public class DenoiseParameters : VisionPreprocessParameters
{
    #region Constants
    /// <summary>
    /// The default value for the <see cref="KernelSize"/> property.
    /// </summary>
    public const byte KernelSizeDefaultValue = 3;

    /// <summary>
    /// The default value for the <see cref="IntensityType"/> property.
    /// </summary>
    public const BlurFilterIntensity IntensityTypeDefaultValue = BlurFilterIntensity.Median;

    // Position constants
    public const int KernelSizePosition = 0;
    /// <summary>
    /// The kernel size sits at index 0 and the intensity at index 1, matching the catalog order.
    /// </summary>
    public const int IntensityTypePosition = 1;

    // Min/Max constants
    public const int KernelSizeMinValue = 3;
    /// <summary>
    /// Valid kernel sizes are the odd values from 3 to 15: 3, 5, 7, 9, 11, 13 and 15.
    /// </summary>
    public const int KernelSizeMaxValue = 15;

    /// <summary>
    /// Constant array that contains the catalog of the parameters list.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = [
        new ParameterBase(name: "kernelSize",
            dataType: DataType.Byte,
            defaultValue: KernelSizeDefaultValue,
            minValue: KernelSizeMinValue,
            maxValue: KernelSizeMaxValue,
            parityType: ParityType.Odd,
            position: KernelSizePosition),
        new ParameterBase(name: "intensity",
            dataType: DataType.Enum,
            defaultValue: IntensityTypeDefaultValue,
            enumType: typeof(BlurFilterIntensity),
            position: IntensityTypePosition)];
    #endregion
    #region Public properties

    /// <summary>
    /// Gets the kernel size of this <see cref="DenoiseParameters"/> object.
    /// </summary>
    public byte KernelSize { get; protected set; }

    /// <summary>
    /// Gets the intensity of the denoiser that is uses in this <see cref="DenoiseParameters"/> object.
    /// </summary>
    public BlurFilterIntensity IntensityType { get; protected set; }

    /// <inheritdoc/>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog
    {
        get { return ParameterCatalogStatic; }
    }
    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DenoiseParameters"/> class with default parameter values.
    /// </summary>   
    public DenoiseParameters()
    {
        // The default of 3 is the smallest odd size allowed, so it meets both the range rule and
        // the parity rule.
        KernelSize = KernelSizeDefaultValue;
        IntensityType = IntensityTypeDefaultValue;
    }

    /// <summary>
    /// Initializes a new instance of <see cref="DenoiseParameters"/> class.
    /// </summary>
    /// <param name="intensity">The fintensity of the denoising operation.</param>
    /// <param name="kernelSize">The kernel size.</param>
    public DenoiseParameters(BlurFilterIntensity intensity, byte kernelSize)
    {
        ValidateEnumValue(intensity);
        // The range is checked before parity, so an out-of-range even value such as 16 is reported
        // as a range error.
        ValidateParameterRange(nameof(kernelSize), kernelSize, KernelSizeMinValue, KernelSizeMaxValue);
        // An even size inside the range, such as 4, throws here.
        ValidateOddState(nameof(kernelSize), kernelSize);

        // The properties are set only after all three checks have passed.
        IntensityType = intensity;
        KernelSize = kernelSize;
    }
    #endregion
    #region Protected methods

    /// <inheritdoc/>
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        // Load parameters
        KernelSize = paramList[KernelSizePosition].Value!.Parse<byte>();
        // The list must hold at least two entries in catalog order.
        IntensityType = paramList[IntensityTypePosition].Value!.Parse<BlurFilterIntensity>();
    }
    #endregion
}
