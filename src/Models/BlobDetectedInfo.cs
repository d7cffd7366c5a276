using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// This class is used to hold information about detected blob(s) from temporal matches or template match.
    /// </summary>
    public class BlobDetectedInfo
    {
        /// <summary>
        /// This will hold index to each blob(s) found.
        /// </summary>
        public int BlobIndex { get; set; }
        /// <summary>
        /// This will hold area information for each blob(s) found.
        /// </summary>
        public double Area { get; set; }


        /// <summary>
        ///  This will hold perimeter information for each blob(s) found.
        /// </summary>
        public double Perimeter { get; set; }

        /// <summary>
        /// This will hold center information for each blob(s) found.
        /// </summary>
        public Point Center { get; set; }

        /// <summary>
        /// This will hold rotation information for each blob(s) found.
        /// </summary>
        public double Rotation { get; set; }

        /// <summary>
        /// This will hold average value for RGB or scalar channel image intensity values.
        /// </summary>
        public double MeanIntensityValue { get; set; }

    }
}
