namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies the type of image being processed.
    /// </summary>
    public enum ProcessImageType
    {
        /// <summary>
        /// Indicates the process was executed on a reference image.
        /// </summary>
        Reference,
        /// <summary>
        /// Indicates the process was executed on a captured image.
        /// </summary>
        Captured,
        /// <summary>
        /// Indicates the process was executed on a live image.
        /// </summary>
        LiveCapture,
        /// <summary>
        /// Indicates the process was executed on a preprocessed capture (kept in the capture slot).
        /// </summary>
        Preprocessed
    }
}
