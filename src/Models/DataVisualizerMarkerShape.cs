namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Shape of a marker drawn on a data visualizer set.
/// </summary>
public enum DataVisualizerMarkerShape
{
    /// <summary>A filled diamond.</summary>
    FilledDiamond
}
