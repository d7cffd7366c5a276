namespace GALMEZA.Vision.Core.Models;
/// <summary>
/// Types of DesignerCanvas items, used in serialization and deserialization
/// </summary>
public enum DesignerItemType : int
{
    /// <summary>
    /// Values follow declaration order; add new types only after Placeholder so saved numbers keep
    /// their meaning.
    /// </summary>
    Bitmap,
    RectangularROI,
    DualRectangleROI,
    AnnulusROI,
    CircularROI,
    PolygonROI,
    PointROI,
    Placeholder
}
