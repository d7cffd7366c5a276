/*
 * Catalog entry for one preprocess type: its group, parameter catalog and settings. Its factory
 * takes the same arguments as IImagePreprocessor.Initialize, namely a source Mat, a step model, a
 * service container and an optional region, and returns an IImagePreprocessor.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IPreprocessTypeModelData
{
    PreprocessType PreprocessType { get; }
    PreprocessGroupType GroupType { get; }
    IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }
    ImagePreprocessorSettings Settings { get; }
    IImagePreprocessor GenerateInitializedPreprocessor(
        Emgu.CV.Mat source,
        IPreprocessModel preprocessModel,
        IImagePreprocessorServiceContainer PreprocessorServiceContainer,
        IRoiDefinition roi = null);
}
