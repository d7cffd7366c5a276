using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.DB.Interfaces;
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// This class is supposed to be an output of a processor (not the engine).<br/>
    /// This is being used mostly in (but not limited to) the ShapeFinder and its processor.
    /// </summary>
    public class CroppedRoiModel : ICroppedRoiModel
    {
        /// <summary>
        /// The actuall resulting bitmap from the region of interest.
        /// </summary>
        public Bitmap Bitmap { get; }

        /// <summary>
        /// The mask that has been applied to the ROI, but is used for translations. Result of ApplyRoiMask(iImageProcessor, RoiDefinition, Size originalImageSize);
        /// </summary>
        public RoiMaskManager AppliedMask { get; }

        /// <summary>
        /// Constructs the RoiMask with the values provided.
        /// </summary>
        /// <param name="resultingImage">The bitmap that will be shown.</param>
        /// <param name="applyableMask">The calculated mask</param>
        public CroppedRoiModel(Bitmap resultingImage, RoiMaskManager applyableMask)
        {
            // Neither argument is checked, so this overload can produce a model with a null bitmap
            // or mask, unlike the other ROI result models.
            Bitmap = resultingImage;
            AppliedMask = applyableMask;
        }

        /// <summary>
        /// Constructs the RoiMask with the values provided.
        /// </summary>
        /// <param name="resultingImage">The bitmap that will be shown.</param>
        /// <param name="roi">The region of interest to apply.</param>
        /// <param name="originalImageSize">The size of the original image to keep the resulting region within bounds.</param>
        /// <param name="offset">The panel offset to calculate the correct location of the ROI.</param>
        public CroppedRoiModel(Bitmap resultingImage, IRoiDefinition roi, Size originalImageSize, Point? offset = null)
        {
            // The bitmap is stored as given, with no null check.
            Bitmap = resultingImage;
            // The mask is built from the ROI here rather than passed in; the original image size
            // keeps the region within bounds, and a null offset is passed through unchanged.
            AppliedMask = new RoiMaskManager(roi, originalImageSize, offset);
        }
    }
}
