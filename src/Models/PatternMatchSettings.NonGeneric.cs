using Emgu.CV;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Settings that defines the pattern match and its parameters.
    /// </summary>
    public class PatternMatchSettings
    {
        /// <summary>
        /// Sets the minimum allowed threshold for the match. If the match threshold is below this, reject match.
        /// </summary>
        public double MatchThreshold { get; set; }

        /// <summary>
        /// The type of match to be used.
        /// </summary>
        public TemplateMatchNormedType MatchingType { get; set; }

        /// <summary>
        /// The actual bitmap of the template.
        /// </summary>
        public System.Drawing.Bitmap TemplateBitmap { get; set; }

        /// <summary>
        /// Default constructor for PatternMatchSettings.
        /// </summary>
        public PatternMatchSettings()
        {
            // Matches scoring below 0.8 are rejected by default; with a normed match type scores
            // fall within a bounded range, so this value is relative to that scale.
            MatchThreshold = .8d;
            // Defaults to the normalized correlation-coefficient method when no other type is set.
            MatchingType = TemplateMatchNormedType.Ccoeff;
        }
    }
}
