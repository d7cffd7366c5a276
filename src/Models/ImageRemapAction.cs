namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Describe the different actions that can be done on an image to remap it.
    /// </summary>
    public enum ImageRemapAction : byte
    {
        /// <summary>
        /// Flip image horizontal (y axis).
        /// </summary>
        FlipHorizontal = 0,
        /// <summary>
        /// Flip image vertical (x axis).
        /// </summary>
        FlipVertical = 1,
        /// <summary>
        /// Flip image horizontal and vertical (x and  y axis).
        /// </summary>
        FlipHorizontalVertical = 2
    }
}
