namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Represents a single marker on the plot.
/// </summary>
/// <param name="X">X coordinate in data space.</param>
/// <param name="Y">Y coordinate in data space.</param>
/// <param name="Shape">Marker shape.</param>
/// <param name="Format">Marker format.</param>
public record DataVisualizerMarker(double X, double Y, DataVisualizerMarkerShape Shape, DataVisualizerFormat Format);
