using GALMEZA.CommonModels.Geometry;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The four side lines of a (possibly rotated) box, built from its corners.
/// </summary>
public class BoxLineDefinitions
{
    private readonly PointD _topLeft, _topRight, _bottomLeft, _bottomRight;

    /// <summary>
    /// Creates the side lines of the box with the given corners.
    /// </summary>
    public BoxLineDefinitions(PointD topLeft, PointD topRight, PointD bottomLeft, PointD bottomRight)
    {
        _topLeft = topLeft;
        _topRight = topRight;
        _bottomLeft = bottomLeft;
        _bottomRight = bottomRight;
    }

    /// <summary>
    /// The line through the two corners of the given side.
    /// </summary>
    public LineDefinition GetLineDefinition(RectangularSide side) => side switch
    {
        RectangularSide.Top => new LineDefinition(_topLeft, _topRight),
        RectangularSide.Left => new LineDefinition(_topLeft, _bottomLeft),
        RectangularSide.Right => new LineDefinition(_topRight, _bottomRight),
        RectangularSide.Bottom => new LineDefinition(_bottomLeft, _bottomRight),
        _ => throw new NotImplementedException($"Rectangular side {side} is not implemented.")
    };
}
