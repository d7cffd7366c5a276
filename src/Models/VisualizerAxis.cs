/*
 * Identifies one of the visualizer's two axes, X or Y.
 */
namespace GALMEZA.Vision.Core.Models;

public enum VisualizerAxis
{
    XAxis,
    YAxis
}
