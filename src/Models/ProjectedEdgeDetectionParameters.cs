using System.Data.Common;
using System.Linq;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Utilities;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Core.Interfaces;
using Newtonsoft.Json;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;

using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Parameters used for Projected Edge Detection function.
    /// </summary>
    public class ProjectedEdgeDetectionParameters : IProjectedEdgeDetectionParameters
    {
        #region constants

        // Default values

        public const EdgeScanDirection OrientationDefaultValue = EdgeScanDirection.LeftToRight;
        public const int FilterWidthDefaultValue = 5;
        public const double EdgeSensitivityDefaultValue = 30;
        public const double LowerEdgeIntensityDefaultValue = 5;
        public const EdgeTransitionDirections DirectionDefaultValue = EdgeTransitionDirections.Both;
        public const int MaxEdgesAllowedDefaultValue = 100;

        #endregion

        #region public properties

        /// <summary>
        /// The Scanned direction of search erea.
        /// </summary>
        public EdgeScanDirection ScanDirection
        {
            get; protected set;
        }
        /// <summary>
        /// The Filter window width(in pixel).
        /// </summary>
        public int FilterWidth
        {
            get; protected set;
        }
        /// <summary>
        /// The threshold from light to dark or dark to light.
        /// </summary>
        public double EdgeSensitivity
        {
            get; protected set; 
        }
        /// <summary>
        /// The gray value form which the light or dark is determined.
        /// </summary>
        public double LowerEdgeIntensity
        {
            get; protected set;
        }
        /// <summary>
        /// The transition direction of edge.
        /// </summary>
        public EdgeTransitionDirections TransitionDirections
        {
            get; protected set;
        }
        /// <summary>
        /// The maximum edges allowed to be detected.
        /// </summary>
        public int MaxEdgesAllowed
        {
            // Upper bound on the number of detected edges; defaults to 100.
            get; protected set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starts from the documented defaults: left-to-right scan, width 5, sensitivity 30, lower
        /// intensity 5, both transitions, at most 100 edges.
        /// </summary>
        public ProjectedEdgeDetectionParameters()
        {
            ScanDirection = OrientationDefaultValue;
            FilterWidth = FilterWidthDefaultValue;
            EdgeSensitivity = EdgeSensitivityDefaultValue;
            LowerEdgeIntensity = LowerEdgeIntensityDefaultValue;
            TransitionDirections = DirectionDefaultValue;
            MaxEdgesAllowed = MaxEdgesAllowedDefaultValue;
        }

        /// <summary>
        /// No range or parity checks are made here, so every value is stored as given.
        /// </summary>
        public ProjectedEdgeDetectionParameters(EdgeScanDirection scanDirection,int filterWidth,double edgeSensitivity,double lowerEdgeIntensity,EdgeTransitionDirections transitionDirections,int maxEdgeCount)
        {
            ScanDirection = scanDirection;
            FilterWidth = filterWidth;
            EdgeSensitivity = edgeSensitivity;
            LowerEdgeIntensity = lowerEdgeIntensity;
            TransitionDirections = transitionDirections;
            MaxEdgesAllowed = maxEdgeCount;
        }

        #endregion

    }
}
