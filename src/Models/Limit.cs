/*
 * Four boundary sides; Top is value 0, so an unset Limit reads Top.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum Limit
    {
        Top,
        Left,
        Right,
        Bottom
    }
}
