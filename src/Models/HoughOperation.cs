/*
 * Whether the Hough step works on lines or on circles.
 */
namespace GALMEZA.Vision.Core.Models;

public enum HoughOperation : int
{
    Lines,
    Circles,
}
