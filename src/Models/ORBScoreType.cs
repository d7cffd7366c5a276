namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a type of score algorithm to use in the ORB (Oriented FAST and Rotated BRIEF) 
    /// detection feature.  The ORB technique lets us described keypoints as a vector of binary digits.
    /// </summary>
    public enum ORBScoreType
    {
        /// <summary>
        /// Indicates that we want to use the Harris algorithm for the ORB technique.
        /// </summary>
        Harris,
        /// <summary>
        /// Indicates that we want to use the Fast algorithm for the ORB technique.
        /// </summary>
        Fast,
    }
}
