using System.Runtime.Versioning;
using Emgu.CV;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using Serilog;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public static class ImageProcessing
{
    /// <summary>
    /// Runs a preprocessing method (a <see cref="IImageProcessor"/>) on an image asynchronously.
    /// </summary>
    /// <returns>A task with an <see cref="IProcessResult"/> instance.</returns>
    public static async Task<IProcessResult> ProcessImageAsync(IProcessModel processModel, IImagePreprocessorServiceContainer preprocessorServiceContainer, IVisionObjectManager? vObjectManager = null)
    {
        // Recognition blocks, so it is moved to the thread pool; exceptions surface when the task
        // is awaited.
        return await Task.Run(() => ProcessImage(processModel, preprocessorServiceContainer, vObjectManager));
    }

    /// <summary>
    /// Runs recognition (image processing) on a captured image. Returns the result image and more data.
    /// </summary>
    /// <returns>An <see cref="IProcessResult"/> instance.</returns>
    public static IProcessResult ProcessImage(IProcessModel processModel, IImagePreprocessorServiceContainer preprocessorServiceContainer, IVisionObjectManager? vObjectManager = null)
    {
        if (processModel == null)
        {
            throw new ArgumentNullException(nameof(processModel));
        }

        // The catalog builds the processor for this model type and initializes it before it is
        // used.
        var imageProcessor = ProcessVisionDbCatalog.GenerateInitializedImageProcessor(processModel, preprocessorServiceContainer, vObjectManager);

        imageProcessor.ProcessImage();

        var result = imageProcessor.ProcessResult;
        // Recording the passed state comes after processing so it can use the final judgement; a
        // failure there never stops the result from being returned.
        SetPassedState(processModel, result);

        return result;
    }

    private static void SetPassedState(IProcessModel processModel, IProcessResult? processResult)
    {
        try
        {
            // Only Vstep running steps store a passed state; any other step, or none, is skipped.
            if (processModel?.RunningStep is not Vstep vstep) return;
            // A null result passes null instead of a judgement.
            vstep.SetPassedState(processResult?.Judge());
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed so that the recognition result still reaches the
            // caller.
            Log.Error(ex, "An error occurred setting passed state into vision step.");
        }
    }
}
