using Emgu.CV.CvEnum;
using Emgu.CV.Util;
using Emgu.CV.Structure;
using Emgu.CV;

namespace GALMEZA.Vision.Core.Processing.Distortion
{
    /// <summary>
    /// Drawing and fitting constants for the distortion map overlay and its regression curves.
    /// </summary>
    public static class MathDistortionConstants
    {
        /// <summary>
        /// Length of the X directional lines to be drawn in the image.
        /// Should be the same as the LineLenthY to make an X.  If changed
        /// the X becomes flatter and harder to see.
        /// </summary>
        public const int LineLengthX = 15;
        /// <summary>
        /// Length of the Y directional lines to be drawn in the image.
        /// Should be the same as the LineLengthX to make an X.  If changed
        /// the X becomes flatter and harder to see.
        /// </summary>
        public const int LineLengthY = 15;

        /// <summary>
        /// The minimum number of points needed for a Y direcitonal parabola 
        /// based off of the regression line.
        /// </summary>
        public const int MinRegressionLinePoints = 5;
        /// <summary>
        /// Blue lines are from using parabolas, Purple lines are using lines to regression.
        /// This should be a number from 0.0 to 100.   Lower numbers will use parabolas more.
        /// </summary>
        public const float ParabolaToLineFit = 0.8f;

    }
}
