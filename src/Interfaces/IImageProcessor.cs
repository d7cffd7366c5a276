using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// An inspection step: initialized with a process model, it processes the model's image and keeps the result.
/// </summary>
public interface IImageProcessor
{
    /// <summary>
    /// Result of the last <see cref="ProcessImage"/>; null before it runs.
    /// </summary>
    IProcessResult ProcessResult { get; }

    /// <summary>
    /// Prepares the processor for the process model; it must be called before <see cref="ProcessImage"/>.
    /// </summary>
    void Initialize(ProcessType processType, IProcessModel processModel, IVisionObjectManager vObjectManager,
                    ImageProcessorSettings processTypeSettings, IImagePreprocessorServiceContainer preprocessorServiceContainer);

    /// <summary>
    /// Processes the image and sets <see cref="ProcessResult"/>.
    /// </summary>
    void ProcessImage();
}

/// <summary>
/// An inspection step with typed parameters.
/// </summary>
public interface IImageProcessor<TProcessParameters> : IImageProcessor;
