using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.DB;

/// <summary>
/// A parameter definition of a preprocess method.
/// </summary>
public class PreprocessParameter : MethodParameterBase
{
    /// <summary>Key of the method the parameter belongs to.</summary>
    public int PreprocessMethodId { get; set; }

    /// <summary>Values of the parameter, one per preprocess.</summary>
    public ICollection<PreprocessParamValue> PreprocessParamValues { get; set; } = new List<PreprocessParamValue>();

    /// <summary>
    /// Creates an empty parameter, filled by Entity Framework when it is loaded.
    /// </summary>
    private PreprocessParameter() { }

    /// <summary>
    /// Creates the stored form of a catalog parameter for a preprocess method.
    /// </summary>
    public PreprocessParameter(ParameterBase parameter, int preprocessMethodId) : base(parameter)
    {
        PreprocessMethodId = preprocessMethodId;
    }
}
