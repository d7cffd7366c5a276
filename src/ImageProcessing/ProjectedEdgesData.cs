using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// The edges found on a projected intensity profile, the smoothed derivative magnitude they were
/// found on, and the threshold an edge peak had to reach.
/// </summary>
/// <param name="FoundEdges">Found edges, sorted by position.</param>
/// <param name="DxData">Smoothed derivative magnitude, one value per profile sample.</param>
/// <param name="EdgeThreshold">The value an edge peak had to reach to be kept.</param>
public record ProjectedEdgesData(List<DetectedEdge> FoundEdges, double[] DxData, double EdgeThreshold);
