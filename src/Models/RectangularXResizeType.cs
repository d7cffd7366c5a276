namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a number of options specifies the direction when resizing a rectangle.
    /// </summary>
    public enum RectangularXResizeType
    {
        /// <summary>
        /// Indicates no X axis resizing value is present.
        /// </summary>
        None,
        /// <summary>
        /// Indicates the rectangle was resized on its left direction.
        /// </summary>
        Left,
        /// <summary>
        /// Indicates the rectangle was resized on its right direction.
        /// </summary>
        Right
    }
}
