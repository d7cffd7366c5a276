using Emgu.CV;
namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Holds the settings necessary to search and find a shape in an image.
    /// </summary>
    public class PatternMatchSettings<TColor, TDepth> where TColor : struct, IColor
          where TDepth : new()
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PatternMatchSettings()
        {
            // Scores at or above this value count as matches. With normed matching the score
            // usually lies between -1 and 1.
            MatchThreshold = 0.8;
            // Normed correlation-coefficient matching is the default, and it is the type the 0.8
            // threshold above is paired with.
            MatchingType = TemplateMatchNormedType.Ccoeff;
        }
        /// <summary>
        /// Image to search and find our shape.
        /// </summary>
        public Image<TColor, TDepth> TemplateImage { get; set; }
        /// <summary>
        /// Threshold of matches.
        /// </summary>
        public double MatchThreshold { get; set; }
        /// <summary>
        /// Current matching type.
        /// </summary>
        public TemplateMatchNormedType MatchingType { get; set; }
    }
}
