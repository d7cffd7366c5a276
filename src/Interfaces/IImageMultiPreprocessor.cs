/*
 * Contract for applying preprocess models to an Emgu image, with the output read back from
 * ResultImage. Initialize accepts one of three inputs: a multi-preprocess model, an image with
 * steps and an optional region that defaults to null, or an image-region model with steps.
 * PreprocessImage then takes the service container.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IImageMultiPreprocessor<TColor, TDepth> where TColor : struct, IColor where TDepth : new()
{
    Image<TColor, TDepth> ResultImage { get; }
    void Initialize(IMultiPreprocessModel preprocessModel);
    void Initialize(Image<TColor, TDepth> source, IReadOnlyCollection<IPreprocessModel> preprocesses,
        RoiData roi = null);
    void Initialize(ImageRoiModel<TColor, TDepth> sourceModel, IReadOnlyCollection<IPreprocessModel> preprocesses);
    void PreprocessImage(IImagePreprocessorServiceContainer preprocessorServiceContainer);
}
