/*
 * Pairs an X/Y position and a marker shape with the same DataSetFormat styling record that data
 * sets use.
 */
namespace GALMEZA.Vision.Core.Models;

public record DataSetMarker(double X, double Y, DataVisualizerMarkerShape Shape, DataSetFormat Format);
