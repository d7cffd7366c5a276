using GALMEZA.CommonModels.Models;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a number of definitions that specifies a particular type of result that can
    /// be returned by certain execution features to a vision object.
    /// </summary>
    public enum ObjectResultType
    {
        /// <summary>
        /// Indicates that no result will be returned.
        /// </summary>
        None,
        /// <summary>
        /// Indicates that a rectangle value will be returned.
        /// </summary>
        Rectangle,
        /// <summary>
        /// Indicates that a line value will be returned.
        /// </summary>
        Line,
        /// <summary>
        /// Indicates that a color representation value will be returned.
        /// </summary>
        Color,
        /// <summary>
        /// Indicates that a match value will be returned.
        /// </summary>
        Match,
        /// <summary>
        /// Indicates that a string value will be returned.
        /// </summary>
        String,
        /// <summary>
        /// Indicates that a point value will be returned.
        /// </summary>
        Point,
        /// <summary>
        /// Indicates that a irregular shape contour value array will be returned.
        /// </summary>
        IrregularShape
    }
}
