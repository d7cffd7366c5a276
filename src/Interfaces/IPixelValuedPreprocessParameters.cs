/*
 * Per-channel preprocess values of type T, plus a method that returns an average value.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IPixelValuedPreprocessParameters<T> : IVisionPreprocessParameters
{
    T Red { get; }
    T Green { get; }
    T Blue { get; }
    T GetAverageValue();
}
