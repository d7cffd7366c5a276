using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using System;
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// This class is considered part of the preprocessing mechanism that returns a bitmap to be fed to the vision engine process for detection.
    /// </summary>
    public class PreprocessedRoiResult : ICroppedRoiModel
    {
        /// <summary>
        /// The new bitmap to be used for process (takes note to ensure the original bitmap is not disposed).
        /// </summary>
        public Bitmap Bitmap { get; }

        /// <summary>
        /// The resulting mask to apply to the Bitmap.
        /// </summary>
        public RoiMaskManager AppliedMask { get; }

        /// <summary>
        /// Constructor for the model.
        /// </summary>
        /// <param name="mask">Mask everything to be used for process. The original size of the ROI should be lumped here.</param>
        /// <param name="resultingBitmap">The actual bitmap used for processing.</param>
        public PreprocessedRoiResult(RoiMaskManager mask, Bitmap resultingBitmap)
        {
            // The mask is stored as given with no null check, so callers reading AppliedMask must
            // allow for null; only the bitmap is guarded.
            AppliedMask = mask;
            // Throwing here means every instance holds a bitmap, so consumers can read Bitmap
            // without a null check.
            Bitmap = resultingBitmap ?? throw new ArgumentNullException(nameof(resultingBitmap)); // Make sure no null bitmaps can enter.
        }
    }
}
