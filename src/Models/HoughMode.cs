/*
 * Hough variants in declared order, with Standard as zero.
 */
namespace GALMEZA.Vision.Core.Models;

public enum HoughMode : int
{
    Standard,
    Probabilistic,
    MultiScale,
    Gradient,
    GradientAlt
}
