/*
 * Single-step preprocessor over a Mat. Initialize receives the source, the step model, the service
 * container and an optional region. PreprocessImage takes no arguments, so it works only from what
 * Initialize stored, and the output appears as ResultMat.
 */
using Emgu.CV;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IImagePreprocessor
{
    Mat ResultMat { get; }
    IImagePreprocessorServiceContainer ImagePreprocessorServiceContainer { get; }

    void Initialize(Mat source, IPreprocessModel preprocessModel,
        IImagePreprocessorServiceContainer preprocessorServiceContainer,
        IRoiDefinition roi = null);

    void PreprocessImage();
}
