namespace GALMEZA.Vision.Models.Shapes;

/// <summary>
/// Keeps the namespace GALMEZA.Vision.Models.Shapes, which the template-match processors import.
/// The shape classes themselves are in GALMEZA.Vision.Core.Models (ShapeInfoBase and its subclasses).
/// </summary>
internal static class ShapesNamespace
{
}
