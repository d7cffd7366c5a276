using System.Drawing;


namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Class that defines parameter sent when performing process of an image explicitly from any other services/operation that requires a vision operation
    /// </summary>
    public class ExplicitPreprocessParameters
    {
        /// <summary>
        /// Creates a new instance of ExplicitPreprocessParameters
        /// </summary>
        /// <param name="roiOffset">Offset from the relative center of the bitmap (to move to whatever place on bitmap required)</param>
        /// <param name="rotation">Rotation ot the bitmap (if applicable)</param>
        /// <param name="processType">Type of image undergoing process</param>
        /// <param name="searchZonePosition">Dynamic search zone setter, setting 0, would reset to the original predefined position</param>
        public ExplicitPreprocessParameters(
            Point? roiOffset = default,
            double? rotation = default,
            ProcessImageType processType = ProcessImageType.Captured,
            int? searchZonePosition = default)
        {
            // The process type is stored as given; it selects which bitmap of a ProcessBitmapSet
            // is read or written, with Captured and Preprocessed both mapping to the capture slot.
            ProcessBitmapType = processType;
            // Kept nullable so that null means no search zone change, unlike 0, which resets the
            // zone to its predefined position.
            SearchZonePosition = searchZonePosition;
            // A missing offset becomes Point.Empty (0,0), so the ROI stays at its predefined place
            // and no consumer needs a null check.
            RoiOffset = roiOffset ?? Point.Empty;
            // A missing rotation becomes 0 degrees; callers cannot tell an explicit 0 from an
            // omitted value.
            Rotation = rotation ?? 0;
        }

        /// <summary>
        /// Cached default value for ExplicitPreprocessParameters
        /// </summary>
        public static readonly ExplicitPreprocessParameters DefaultExplicitParams = new();

        /// <summary>
        /// Offset from the relative center of the bitmap (to move to whatever place on bitmap required)
        /// </summary>
        public Point RoiOffset { get; }

        /// <summary>
        /// Rotation of the bitmap (if applicable)
        /// </summary>
        public double Rotation { get; }

        /// <summary>
        /// Dynamic search zone setter, setting 0, would reset to the original predefined position
        /// </summary>
        public int? SearchZonePosition { get; }

        /// <summary>
        /// Type of bitmap being processed (capture/reference/etc.)
        /// </summary>
        public ProcessImageType ProcessBitmapType { get; }
    }
}
