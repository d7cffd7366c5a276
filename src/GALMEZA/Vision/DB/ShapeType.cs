namespace GALMEZA.Vision.DB;

/// <summary>
/// Shape of a region of interest (a search zone of a step).
/// </summary>
public enum ShapeType
{
    Point,
    Rectangle,
    Annulus,
    DualRectangle,
    Circle,
    Polygon
}
