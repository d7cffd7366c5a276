/*
 * Runs a chain of image preprocessing steps through a fresh ImageMultiPreprocessor on each call,
 * so calls share no state. The preprocessor is initialized either from a multi-preprocess model or
 * from an already-cropped source region plus an explicit step list. It is then run against the
 * service container, and its ResultImage is returned. The calls must come in the order Initialize,
 * PreprocessImage, ResultImage. The async variant only moves the synchronous path onto the thread
 * pool.
 */
using System.Runtime.Versioning;
using Emgu.CV;
using GALMEZA.Vision.Core.ImagePreprocessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public static class ImagePreProcessing
{
    /// <summary>
    /// Runs preprocessing (for the <paramref name="preprocessModel"/>) on an image asynchronously.
    /// </summary>
    /// <returns>A task with the preprocessed <see cref="Image{TColor,TDepth}"/>.</returns>
    public static async Task<Image<TColor, TDepth>> PreProcessImageAsync<TColor, TDepth>(IMultiPreprocessModel preprocessModel,
        IImagePreprocessorServiceContainer preprocessorServiceContainer)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // Task.Run keeps the CPU-bound work off the caller's thread, and any exception from
        // preprocessing is rethrown when the task is awaited.
        return await Task.Run(() => PreProcessImage<TColor, TDepth>(preprocessModel, preprocessorServiceContainer));
    }

    /// <summary>
    /// Takes the source region and the step list separately rather than one model, so it suits
    /// images that already have their region of interest applied.
    /// </summary>
    public static Image<TColor, TDepth> PreprocessAlreadyCroppedImage<TColor, TDepth>(ImageRoiModel<TColor, TDepth> sourceModel,
        IReadOnlyCollection<IPreprocessModel> preprocesses,
        IImagePreprocessorServiceContainer preprocessorServiceContainer)
        where TColor : struct, IColor where TDepth : new()
    {
        IImageMultiPreprocessor<TColor, TDepth> imagePreprocessor = new ImageMultiPreprocessor<TColor, TDepth>();
        imagePreprocessor.Initialize(sourceModel, preprocesses);
        imagePreprocessor.PreprocessImage(preprocessorServiceContainer);
        return imagePreprocessor.ResultImage;
    }

    /// <summary>
    /// Runs preprocessing on an image.
    /// </summary>
    public static Image<TColor, TDepth> PreProcessImage<TColor, TDepth>(IMultiPreprocessModel preprocessModel,
        IImagePreprocessorServiceContainer preprocessorServiceContainer)
        where TColor : struct, IColor where TDepth : new()
    {
        //initialize preprocessor
        IImageMultiPreprocessor<TColor, TDepth> imagePreprocessor = new ImageMultiPreprocessor<TColor, TDepth>();
        // This overload reads both the source image and the steps from the model.
        imagePreprocessor.Initialize(preprocessModel);
        //preprocess image and return result
        imagePreprocessor.PreprocessImage(preprocessorServiceContainer);
        return imagePreprocessor.ResultImage;
    }
}
