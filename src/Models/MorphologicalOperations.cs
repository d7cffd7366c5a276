/*
 * Byte-backed morphological operations, numbered Dilatation 0 through BlackHat 7.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum MorphologicalOperations : byte
    {
        Dilatation,
        Erosion,
        RemoveWhiteNoise,
        RemoveBlackNoise,
        Gradient,
        HitOrMiss,
        TopHat,
        BlackHat,
    }
}
