using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.DB;

/// <summary>
/// A parameter definition of a process (inspection) method.
/// </summary>
public class ProcessParameter : MethodParameterBase
{
    /// <summary>Key of the method the parameter belongs to.</summary>
    public int ProcessMethodId { get; set; }

    /// <summary>
    /// Creates an empty parameter, filled by Entity Framework when it is loaded.
    /// </summary>
    private ProcessParameter() { }

    /// <summary>
    /// Creates the stored form of a catalog parameter for a process method.
    /// </summary>
    public ProcessParameter(ParameterBase parameter, int processMethodId) : base(parameter)
    {
        ProcessMethodId = processMethodId;
    }
}
