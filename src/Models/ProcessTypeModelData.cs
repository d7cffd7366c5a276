using System;
using System.Collections.Generic;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// A structure used to hold an "virtual type" (a type that doesn't exist yet in the ordinary C#-World)
/// </summary>
/// <param name="ProcessType">The Process Type that holds the meta information about the "virtual type"</param>
/// <param name="GroupType">The group in which the process type is offered</param>
/// <param name="ParameterCatalog">A lookup-list of the <see cref="ParameterBase"/> instance the <see cref="ProcessType"/> is made of</param>
/// <param name="Settings">The <see cref="ImageProcessorSettings"/> the <see cref="IImageProcessor"/> should follow when running <see cref="VO"/>
/// process</param>
/// <typeparam name="TImageProcessor">The <see cref="IImageProcessor"/> that <see cref="IProcessModel"/> will run</typeparam>
public record ProcessTypeModelData<TImageProcessor>(ProcessType ProcessType, ProcessGroupType GroupType, IReadOnlyCollection<ParameterBase> ParameterCatalog, ImageProcessorSettings Settings)
    : IProcessTypeModelData
    where TImageProcessor : IImageProcessor, new()
{
    #region Implementation of IProcessTypeModelData
    /// <inheritdoc />
    public IEnumerable<PreprocessType> DefaultPreprocesses { get; init; } = [];

    /// <inheritdoc />
    public bool RequiresReferenceImage { get; init; }

    /// <inheritdoc />
    public IImageProcessor GenerateInitializedProcessor(IProcessModel processModel, IImagePreprocessorServiceContainer preprocessorServiceContainer, IVisionObjectManager vObjectManager = null)
    {
        if (processModel == null)
        {
            throw new ArgumentNullException(nameof(processModel));
        }
        // A processor is only built for a model of this record's own process type, so Settings and
        // ParameterCatalog always match the model they serve.
        if (!ProcessType.Equals(processModel.ProcessType))
        {
            throw new InvalidOperationException($"Process model contains a different process type than the model. Input type: '{processModel.ProcessType}'. " +
                                                $"Model type: '{ProcessType}'.");
        }

        // The new() constraint allows a parameterless constructor; each call yields a fresh
        // processor, so nothing is shared between models.
        var imageProcessor = Activator.CreateInstance<TImageProcessor>();
        // vObjectManager may be null because it is optional; Settings comes from this record, not
        // from the model.
        imageProcessor.Initialize(ProcessType, processModel, vObjectManager, Settings, preprocessorServiceContainer);
        return imageProcessor;
    }
    #endregion
}
