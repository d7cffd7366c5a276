namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a number of operation types involving a morphological filter in order
    /// to enhance, detect or remove specific image areas while processing an image.
    /// </summary>
    public enum MorphologicalOperation : byte
    {
        /// <summary>
        /// Indicates that a Dilatation morphological operation should be applied.
        /// </summary>
        Dilatation,
        /// <summary>
        /// Indicates that a Erosion morphological operation should be applied.
        /// </summary>
        Erosion,
        /// <summary>
        /// Indicates that a RemoveWhiteNoise morphological operation should be applied.
        /// </summary>
        RemoveWhiteNoise,
        /// <summary>
        /// Indicates that a RemoveBlackNoise morphological operation should be applied.
        /// </summary>
        RemoveBlackNoise,
        /// <summary>
        /// Indicates that a Gradient morphological operation should be applied.
        /// </summary>
        Gradient,
        /// <summary>
        /// Indicates that a HitOrMiss morphological operation should be applied.
        /// </summary>
        HitOrMiss,
        /// <summary>
        /// Indicates that a TopHat morphological operation should be applied.
        /// </summary>
        TopHat,
        /// <summary>
        /// Indicates that a BlackHat morphological operation should be applied.
        /// </summary>
        BlackHat
    }
}
