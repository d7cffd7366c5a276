namespace GALMEZA.Vision.Interfaces.Edges;

/// <summary>
/// Shared settings of edge detection, imported with <c>using static</c> by the edge shape classes.
/// </summary>
public static class EdgeParameters
{
}
