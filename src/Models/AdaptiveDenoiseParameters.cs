using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of the Non-Local Means denoising: patch size, filter strength and search window.
/// </summary>
public class AdaptiveDenoiseParameters : VisionPreprocessParameters
{
    /// <summary>Default patch size.</summary>
    public const int KernelSizeDefaultValue = 7;
    /// <summary>Default filter strength.</summary>
    public const int FilterStrengthDefaultValue = 10;
    /// <summary>Default search window size.</summary>
    public const int SearchWindowDefaultValue = 21;

    /// <summary>Position of the patch size in the stored value list.</summary>
    public const int KernelSizePosition = 0;
    /// <summary>Position of the filter strength.</summary>
    public const int FilterStrengthPosition = 1;
    /// <summary>Position of the search window size.</summary>
    public const int SearchWindowPosition = 2;

    /// <summary>Smallest patch size (odd sizes only).</summary>
    public const int KernelSizeMinValue = 3;
    /// <summary>Largest patch size.</summary>
    public const int KernelSizeMaxValue = 7;
    /// <summary>Smallest filter strength.</summary>
    public const int FilterStrengthMinValue = 3;
    /// <summary>Largest filter strength.</summary>
    public const int FilterStrengthMaxValue = 20;
    /// <summary>Smallest search window (odd sizes only).</summary>
    public const int SearchWindowMinValue = 3;
    /// <summary>Largest search window.</summary>
    public const int SearchWindowMaxValue = 31;

    /// <summary>Catalog of the parameters, in position order.</summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("kernelSize", DataType.Int32, KernelSizeDefaultValue, minValue: KernelSizeMinValue, maxValue: KernelSizeMaxValue, parityType: ParityType.Odd, position: KernelSizePosition),
        new("filterStrength", DataType.Int32, FilterStrengthDefaultValue, minValue: FilterStrengthMinValue, maxValue: FilterStrengthMaxValue, position: FilterStrengthPosition),
        new("searchWindow", DataType.Int32, SearchWindowDefaultValue, minValue: SearchWindowMinValue, maxValue: SearchWindowMaxValue, parityType: ParityType.Odd, position: SearchWindowPosition),
    };

    /// <summary>Side of the patch compared between pixels (odd).</summary>
    public int KernelSize { get; protected set; }

    /// <summary>Filter strength: higher removes more noise and more detail.</summary>
    public int FilterStrength { get; protected set; }

    /// <summary>Side of the area searched for similar patches (odd).</summary>
    public int SearchWindow { get; protected set; }

    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>Parameters with the default values.</summary>
    public AdaptiveDenoiseParameters()
    {
        KernelSize = KernelSizeDefaultValue;
        FilterStrength = FilterStrengthDefaultValue;
        SearchWindow = SearchWindowDefaultValue;
    }

    /// <inheritdoc />
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        KernelSize = paramList[KernelSizePosition].Value.Parse<int>();
        FilterStrength = paramList[FilterStrengthPosition].Value.Parse<int>();
        SearchWindow = paramList[SearchWindowPosition].Value.Parse<int>();
    }
}
