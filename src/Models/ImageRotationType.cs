using GALMEZA.CommonModels.Models;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Describe the different types of image rotations allowed.
    /// </summary>
    public enum ImageRotationType
    {
        /// <summary>
        /// No Rotation should be performed.
        /// </summary>
        None,
        /// <summary>
        ///  90 degrees rotation clockwise.
        /// </summary>
        Rotate90Clockwise,
        /// <summary>
        /// 180 degrees rotation clockwise.
        /// </summary>
        Rotate180,
        /// <summary>
        /// 90 degrees rotation counter clockwise.
        /// </summary>
        Rotate90CounterClockwise
    }
}
