using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of unsharp masking: result = source + Magnitude × (source − Gaussian blur of
/// size KernelSize).
/// </summary>
public class UnsharpMaskingParameters : VisionPreprocessParameters
{
    /// <summary>Default Gaussian kernel size.</summary>
    public const int KernelSizeDefaultValue = 5;
    /// <summary>Default weight of the difference.</summary>
    public const double MagnitudeDefaultValue = 1.0;

    /// <summary>Position of the kernel size in the stored value list.</summary>
    public const int KernelSizePosition = 0;
    /// <summary>Position of the magnitude.</summary>
    public const int MagnitudePosition = 1;

    /// <summary>Smallest kernel size (odd sizes only).</summary>
    public const int KernelSizeMinValue = 3;
    /// <summary>Largest kernel size.</summary>
    public const int KernelSizeMaxValue = 31;
    /// <summary>Smallest magnitude; it must be greater than zero.</summary>
    public const double MagnitudeMinValue = 0.1;
    /// <summary>Largest magnitude.</summary>
    public const double MagnitudeMaxValue = 10.0;

    /// <summary>Catalog of the parameters, in position order.</summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("kernelSize", DataType.Int32, KernelSizeDefaultValue, minValue: KernelSizeMinValue, maxValue: KernelSizeMaxValue, parityType: ParityType.Odd, position: KernelSizePosition),
        new("magnitude", DataType.Double, MagnitudeDefaultValue, minValue: MagnitudeMinValue, maxValue: MagnitudeMaxValue, position: MagnitudePosition),
    };

    /// <summary>Size of the Gaussian blur kernel (odd).</summary>
    public int KernelSize { get; protected set; }

    /// <summary>Weight of the difference between the image and its blur.</summary>
    public double Magnitude { get; protected set; }

    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>Parameters with the default values.</summary>
    public UnsharpMaskingParameters()
    {
        KernelSize = KernelSizeDefaultValue;
        Magnitude = MagnitudeDefaultValue;
    }

    /// <inheritdoc />
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        KernelSize = paramList[KernelSizePosition].Value.Parse<int>();
        Magnitude = paramList[MagnitudePosition].Value.Parse<double>();
    }
}
