using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Parameters of a basic morphological operation (dilatation, erosion, opening, closing, ...)
/// with a square kernel.
/// </summary>
public class MorphologicalParameters : VisionPreprocessParameters
{
    /// <summary>Default operation.</summary>
    public const MorphologicalOperation OperationDefaultValue = MorphologicalOperation.Dilatation;
    /// <summary>Default side of the square kernel.</summary>
    public const int KernelSizeDefaultValue = 3;
    /// <summary>Default number of iterations.</summary>
    public const int IterationsDefaultValue = 1;

    /// <summary>Position of the operation in the stored value list.</summary>
    public const int OperationPosition = 0;
    /// <summary>Position of the kernel size.</summary>
    public const int KernelSizePosition = 1;
    /// <summary>Position of the iteration count.</summary>
    public const int IterationsPosition = 2;

    /// <summary>Smallest kernel size offered.</summary>
    public const int KernelSizeMinValue = 1;
    /// <summary>Largest kernel size offered (the recommended range of the morphology helpers is 1 to 20).</summary>
    public const int KernelSizeMaxValue = 20;
    /// <summary>Smallest iteration count.</summary>
    public const int IterationsMinValue = 1;
    /// <summary>Largest iteration count.</summary>
    public const int IterationsMaxValue = byte.MaxValue;

    /// <summary>Catalog of the parameters, in position order.</summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new("operation", DataType.Enum, OperationDefaultValue, enumType: typeof(MorphologicalOperation), position: OperationPosition),
        new("kernelSize", DataType.Int32, KernelSizeDefaultValue, minValue: KernelSizeMinValue, maxValue: KernelSizeMaxValue, position: KernelSizePosition),
        new("iterations", DataType.Int32, IterationsDefaultValue, minValue: IterationsMinValue, maxValue: IterationsMaxValue, position: IterationsPosition),
    };

    /// <summary>Operation to apply.</summary>
    public MorphologicalOperation Operation { get; protected set; }

    /// <summary>Side of the square kernel, in pixels.</summary>
    public int KernelSize { get; protected set; }

    /// <summary>Number of times the operation is applied.</summary>
    public int Iterations { get; protected set; }

    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>Parameters with the default values.</summary>
    public MorphologicalParameters()
    {
        Operation = OperationDefaultValue;
        KernelSize = KernelSizeDefaultValue;
        Iterations = IterationsDefaultValue;
    }

    /// <summary>Parameters with the given values; they are checked when the operation runs.</summary>
    public MorphologicalParameters(MorphologicalOperation operation, int kernelSize, int iterations)
    {
        Operation = operation;
        KernelSize = kernelSize;
        Iterations = iterations;
    }

    /// <inheritdoc />
    protected override void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList)
    {
        Operation = paramList[OperationPosition].Value.Parse<MorphologicalOperation>();
        KernelSize = paramList[KernelSizePosition].Value.Parse<int>();
        Iterations = paramList[IterationsPosition].Value.Parse<int>();
    }
}
