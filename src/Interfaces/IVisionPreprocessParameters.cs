/*
 * Preprocess parameters that expose a parameter catalog and load their values from a preprocess
 * model.
 */
using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IVisionPreprocessParameters
{
    IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }
    void LoadFromModel(IPreprocessModel preprocessModel);
}
