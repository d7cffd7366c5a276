namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a number of options specifies the direction when resizing a rectangle.
    /// </summary>
    public enum RectangularYResizeType
    {
        /// <summary>
        /// Indicates no Y axis resizing value is present.
        /// </summary>
        None,
        /// <summary>
        /// Indicates the rectangle was resized on its top direction.
        /// </summary>
        Top,
        /// <summary>
        /// Indicates the rectangle was resized on its bottom direction.
        /// </summary>
        Bottom
    }
}
