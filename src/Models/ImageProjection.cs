/*
 * Two projection directions; Horizontal is value 0, so it is the default.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum ImageProjection
    {
        Horizontal,
        Vertical
    }
}
