/*
 * Picks the inner or outer radius; Inner is value 0 and the default.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum Radius
    {
        Inner,
        Outer
    }
}
