namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Display texts of one registered preprocess type.
/// </summary>
/// <param name="PresentableName">Name shown to the user.</param>
/// <param name="PresentableDescription">Description shown to the user.</param>
public record ImagePreprocessorSettings(string PresentableName, string PresentableDescription);
