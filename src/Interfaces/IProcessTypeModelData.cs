/*
 * Catalog entry for one process type: its group, parameter catalog and settings, its default
 * preprocesses and whether a reference image is required. Its factory builds an IImageProcessor
 * from a process model and a service container. The optional object manager defaults to null.
 */
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IProcessTypeModelData
{
    ProcessType ProcessType { get; }
    ProcessGroupType GroupType { get; }
    IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }
    ImageProcessorSettings Settings { get; }
    IEnumerable<PreprocessType> DefaultPreprocesses { get; }
    bool RequiresReferenceImage { get; }
    IImageProcessor GenerateInitializedProcessor(IProcessModel processModel,
        IImagePreprocessorServiceContainer preprocessorServiceContainer,
        IVisionObjectManager vObjectManager = null);
}
