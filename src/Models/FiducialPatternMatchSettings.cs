using Emgu.CV;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Settings that defines the fiducial pattern match and its parameters.
    /// </summary>
    public class FiducialPatternMatchSettings : PatternMatchSettings
    {
        /// <summary>
        /// If the match will include the detection of rotation.
        /// </summary>
        public bool GetRotation { get; set; }

        /// <summary>
        /// Default constructor for the object.
        /// </summary>
        public FiducialPatternMatchSettings() : base()
        {
            // Rotation detection stays off unless a caller opts in; the threshold and match type
            // come from the base constructor.
            GetRotation = false;
        }
    }
}
