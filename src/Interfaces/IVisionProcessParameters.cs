using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Parameters of an inspection step (a process), loaded from the parameter values of its process model.
/// </summary>
public interface IVisionProcessParameters : IProcessParameters
{
    /// <summary>
    /// Definitions of the parameters, in the order of the values they are loaded from.
    /// </summary>
    IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }
}
