/*
 * Enums name a rotation direction, a side of a rectangle and a coordinate axis; Axis is stored as
 * a byte.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum RotationOrientation
    {
        CounterClockwise,
        Clockwise
    }

    public enum RectangularSide
    {
        Top,
        Left,
        Right,
        Bottom
    }

    public enum Axis : byte
    {
        X,
        Y,
    }
}
