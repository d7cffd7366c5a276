/*
 * Holds the data visualizer service that preprocessors are given.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IImagePreprocessorServiceContainer
{
    IDataVisualizerService DataVisualizerService { get; set; }
}
