using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Parameters of an inspection step (a process), loaded from the parameter values of its process model.
/// </summary>
public interface IVisionProcessParameters
{
    /// <summary>
    /// Definitions of the parameters, in the order of the values they are loaded from.
    /// </summary>
    IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }

    /// <summary>
    /// Loads the parameters from the process parameter values of <paramref name="processModel"/>.
    /// </summary>
    void LoadFromModel(IProcessModel processModel);
}
