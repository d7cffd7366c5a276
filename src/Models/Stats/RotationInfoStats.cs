namespace GALMEZA.Vision.Core.Models.Stats;

/// <summary>
/// Mean and standard deviation of the rotation of a set of shapes, in degrees.
/// </summary>
/// <param name="Count">Number of shapes the statistics were taken over.</param>
/// <param name="MeanRotation">Mean rotation.</param>
/// <param name="StdDevRotation">Standard deviation of the rotation.</param>
public record RotationInfoStats(int Count, double MeanRotation, double StdDevRotation);
