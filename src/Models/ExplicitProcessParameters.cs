using System.Drawing;


namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Process parameters/options
    /// </summary>
    public class ExplicitProcessParameters : ExplicitPreprocessParameters
    {
        /// <summary>
        /// Creates a new instance of ExplicitProcessParameters
        /// </summary>
        /// <param name="applyPreprocessing">Apply bitmap pre-processing (includes extracting ROI from the current predefined ROI + offset; together with rotation (if applicable))</param>
        /// <param name="roiOffset">Offset from the relative center of the bitmap (to move to whatever place on bitmap required)</param>
        /// <param name="rotation">Rotation ot the bitmap (if applicable)</param>
        /// <param name="imageToProcess">Type of image undergoing process</param>
        /// <param name="searchZonePosition">Dynamic search zone setter, setting 0, would reset to the original predefined position</param>
        public ExplicitProcessParameters(
            bool applyPreprocessing = true,
            Point? roiOffset = default,
            double? rotation = default,
            ProcessImageType imageToProcess = ProcessImageType.Captured,
            int? searchZonePosition = default) : base(roiOffset, rotation, imageToProcess, searchZonePosition)
        {
            // Defaults to true, so every other argument left out yields the same options as
            // DefaultExplicitParams. With false, the offset and rotation passed to the base still
            // get stored even though preprocessing is skipped.
            ApplyPreprocessing = applyPreprocessing;
        }

        /// <summary>
        /// Cached default value for ExplicitProcessParameters
        /// </summary>
        public new static readonly ExplicitProcessParameters DefaultExplicitParams = new();

        /// <summary>
        /// Should the process bitmap be pre-processed or used as is (if not passing a bitmap) false to use the last capture or reference bitmaps from the processed tool
        /// </summary>
        public bool ApplyPreprocessing { get; }
    }
}
