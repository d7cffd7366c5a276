using GALMEZA.CommonModels.Models;
using Emgu.CV;
using Emgu.CV.CvEnum;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Describes the different ways an image can flip over an axis.
    /// </summary>
    public enum ImageFlipType
    {
        /// <summary>
        /// Does not contain any image flipping configuration.
        /// </summary>
        None,
        /// <summary>
        ///  Indicates the an horizontal image flip should be done before capturing.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Indicates the a vertical image flip should be done before capturing.
        /// </summary>
        Vertical,
        /// <summary>
        /// Indicates an horizontal and vertical  image flip should be done before capturing.
        /// </summary>
        Both
    }
}
