namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Settings of a process type: its display name and description, and whether its processor may run its ROIs in parallel.
/// </summary>
/// <param name="PresentableName">Name shown to the user.</param>
/// <param name="PresentableDescription">Description shown to the user.</param>
/// <param name="IsRoiParallelizable">Whether the ROIs of one step may be processed in parallel.</param>
public record ImageProcessorSettings(string PresentableName, string PresentableDescription, bool IsRoiParallelizable = false);
