using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using System;
using System.Drawing;
using System.Linq;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// This is the returned result from ShapeFinder.ProcessIntoRoiResult(iImageProcessor, RoiMaskManager).
    /// </summary>
    public class ProcessedRoiResult : ICroppedRoiModel
    {
        /// <summary>
        /// The applied mask from the ROI.
        /// </summary>
        public RoiMaskManager AppliedMask { get; }

        /// <summary>
        /// The processed result's bitmap.
        /// </summary>
        public Bitmap Bitmap { get => ProcessResult?.Bitmap; }

        /// <summary>
        /// The process-result from the inspection.
        /// </summary>
        public IProcessResult ProcessResult { get; }

        /// <summary>
        /// Constructor that has the IProcessResult result stored.
        /// </summary>
        /// <param name="mask">The appliced mask from the ROI</param>
        /// <param name="processResult">The process results from the inspection</param>
        public ProcessedRoiResult(RoiMaskManager mask, IProcessResult processResult)
        {
            // The mask may be null; unlike the process result it is stored without a check.
            AppliedMask = mask;
            // Because the process result is never null, the Bitmap getter's null-conditional only
            // yields null when the result itself returns a null bitmap.
            ProcessResult = processResult ?? throw new ArgumentNullException(nameof(processResult));    // Make sure no null result.
        }
    }
}
