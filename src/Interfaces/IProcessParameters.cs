namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Parameters loaded from the parameter values of a process model.
/// </summary>
public interface IProcessParameters
{
    /// <summary>
    /// Loads the parameters from the process parameter values of <paramref name="processModel"/>.
    /// </summary>
    void LoadFromModel(IProcessModel processModel);
}
