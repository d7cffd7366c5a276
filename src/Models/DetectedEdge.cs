using System.Drawing;
using GALMEZA.Vision.Core.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// An edge found on a projected intensity profile: its sub-pixel position along the projection
/// axis, its derivative peak value, and the position on the other axis where it is drawn.
/// </summary>
public class DetectedEdge : IEdgeLineData
{
    /// <summary>
    /// Creates an edge.
    /// </summary>
    /// <param name="adjustedPosition">Sub-pixel position along the projection axis.</param>
    /// <param name="value">Derivative peak value.</param>
    /// <param name="length">Number of profile samples the edge curve spans.</param>
    /// <param name="projection">The axis the position is measured along.</param>
    /// <param name="secondAxisPosition">Position on the other axis.</param>
    public DetectedEdge(double adjustedPosition, double value, double length, ImageProjection projection, double secondAxisPosition)
    {
        AdjustedPosition = adjustedPosition;
        Value = value;
        Length = length;
        Projection = projection;
        SecondAxisPosition = secondAxisPosition;
    }

    /// <summary>
    /// Sub-pixel position along the projection axis (x for Horizontal, y for Vertical).
    /// </summary>
    public double AdjustedPosition { get; }

    /// <summary>
    /// The position rounded to a whole pixel.
    /// </summary>
    public int IntegerPosition => (int)Math.Round(AdjustedPosition);

    /// <summary>
    /// Derivative peak value.
    /// </summary>
    public double Value { get; }

    /// <summary>
    /// Number of profile samples the edge curve spans.
    /// </summary>
    public double Length { get; }

    /// <summary>
    /// The axis the position is measured along.
    /// </summary>
    public ImageProjection Projection { get; }

    /// <summary>
    /// Position on the other axis (y for Horizontal, x for Vertical).
    /// </summary>
    public double SecondAxisPosition { get; }

    /// <summary>
    /// A copy moved by a ROI location, so ROI coordinates become image coordinates.
    /// </summary>
    public DetectedEdge GetOffsetedEdge(Point roiLocation)
    {
        bool horizontal = Projection == ImageProjection.Horizontal;
        return new DetectedEdge(AdjustedPosition + (horizontal ? roiLocation.X : roiLocation.Y), Value, Length, Projection,
            SecondAxisPosition + (horizontal ? roiLocation.Y : roiLocation.X));
    }
}
