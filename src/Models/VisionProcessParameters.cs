using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Base of the parameters of an inspection step: each derived class declares its parameter catalog
/// and reads its values, by position, from the process parameter values.
/// </summary>
public abstract class VisionProcessParameters : IVisionProcessParameters, ICloneable
{
    /// <inheritdoc />
    public abstract IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }

    /// <summary>
    /// Reads the parameters from <paramref name="paramList"/>, whose values follow the catalog order.
    /// </summary>
    protected abstract void LoadParameters(IList<ProcessParamValue> paramList);

    /// <inheritdoc />
    public abstract object Clone();

    /// <inheritdoc />
    public void LoadFromModel(IProcessModel processModel) => LoadParameters(processModel.ProcessParamValues);
}
