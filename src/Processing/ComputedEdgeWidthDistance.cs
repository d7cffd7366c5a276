using GALMEZA.Vision.Core.ImageProcessing;

namespace GALMEZA.Vision.Core.Processing;

/// <summary>
/// Represents the computed distance between a generic edge width selection.
/// </summary>
public record ComputedEdgeWidthDistance(ComputableEdges ComputableEdges, double Distance);
