/*
 * Blur filter kinds numbered from 1 to 5, so zero names no member.
 */
namespace GALMEZA.Vision.Core.Models;

public enum BlurFilterIntensity : byte
{
    Gaussian = 1,
    Mean = 2,
    Median = 3,
    Min = 4,
    Max = 5
}
