using System;
using System.Collections.Generic;
using Emgu.CV.Features2D;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.DataValidation;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Base class for a parameter set used for matching features between images
    /// </summary>
    public abstract class FeatureMatchParametersBase : VisionProcessParameters, IFeatureMatchParameters
    {
        /// <summary>
        /// Position of the min key point count in the parameter list
        /// </summary>
        public const int MinKeyPointsPosition = 0;
        /// <summary>
        /// Position of the uniqueness threshold in the parameter list
        /// </summary>
        public const int UniquenessThresholdPosition = MinKeyPointsPosition + 1;
        /// <summary>
        /// Position of the scale increment in the parameter list
        /// </summary>
        public const int ScaleIncrementPosition = UniquenessThresholdPosition + 1;
        /// <summary>
        /// Position of the rotation bin in the parameter list
        /// </summary>
        public const int RotationBinsPosition = ScaleIncrementPosition + 1;
        /// <summary>
        /// Position of the ransac threshold in the parameter list
        /// </summary>
        public const int RansacThresholdPosition = RotationBinsPosition + 1;
        /// <summary>
        /// The maximum parameter list position value (for all sub-types)
        /// </summary>
        public const int MaxBasePosition = RansacThresholdPosition;

        /// <summary>
        /// The default value for the minimum number of key points
        /// </summary>
        public const int MinKeyPointsDefaultValue = 4;
        /// <summary>
        /// The default uniqueness threshold
        /// </summary>
        public const double UniquenessThresholdDefaultValue = 0.8;
        /// <summary>
        /// The default scale increment
        /// </summary>
        public const double ScaleIncrementDefaultValue = 1.5;
        /// <summary>
        /// The default rotation bins
        /// </summary>
        public const int RotationBinsDefaultValue = 20;
        /// <summary>
        /// The default RANSAC threshold
        /// </summary>
        public const double RansacThresholdDefaultValue = 5;

        /// <inheritdoc />
        public abstract FeatureDetectorType FeatureDetectorType { get; }
        /// <inheritdoc />
        public abstract DistanceType MatcherDistanceType { get; }

        /// <summary>
        /// The number of expected detector parameters
        /// </summary>
        protected abstract int DetectorExpectedCount { get; }
        /// <inheritdoc />
        public int MinValidKeyPoints { get; protected set; }
      
        /// <inheritdoc />
        public double UniquenessThreshold { get; protected set; }

        /// <inheritdoc />
        public double ScaleIncrement { get; protected set; }
        /// <inheritdoc />
        public int RotationBins { get; protected set; }

        /// <inheritdoc />
        public double RansacThreshold { get; protected set; }

        /// <summary>
        /// Create a default set of parameters for the feature match tool
        /// </summary>
        public FeatureMatchParametersBase()
        {
            // Only the shared matching values are set here. Derived classes set their detector
            // values in their own constructors, which run after this one.
            MinValidKeyPoints = MinKeyPointsDefaultValue;
            UniquenessThreshold = UniquenessThresholdDefaultValue;
            ScaleIncrement = ScaleIncrementDefaultValue;
            RotationBins = RotationBinsDefaultValue;
            RansacThreshold = RansacThresholdDefaultValue;
        }
        /// <summary>
        /// Create a set of parameters for the feature match tool with the specified values
        /// </summary>
        public FeatureMatchParametersBase(int minValidKeyPoints, double uniquenessThreshold,
            double scaleIncrement, int rotationBins, double ransacThreshold)
        {
            // The values are stored as given. The ranges in ParametersCatalogBase, such as a
            // uniqueness threshold of 0 to 1, are not enforced here.
            MinValidKeyPoints = minValidKeyPoints;
            UniquenessThreshold = uniquenessThreshold;
            ScaleIncrement = scaleIncrement;
            RotationBins = rotationBins;
            RansacThreshold = ransacThreshold;
        }

        /// <summary>
        /// Create a copy of another set of tool parameters
        /// </summary>
        /// <param name="basedOn">The parameters to copy</param>
        public FeatureMatchParametersBase(FeatureMatchParametersBase basedOn)
        {
            // This check runs before the derived copy constructor body. A null source therefore
            // fails here with ArgumentNullException before any derived member is read.
            if (basedOn == null) throw new System.ArgumentNullException(nameof(basedOn));

            MinValidKeyPoints = basedOn.MinValidKeyPoints;
            UniquenessThreshold = basedOn.UniquenessThreshold;
            ScaleIncrement = basedOn.ScaleIncrement;
            RotationBins = basedOn.RotationBins;
            RansacThreshold = basedOn.RansacThreshold;
        }


        /// <summary>
        /// The Feature Match parameter list for the base tool (sub-classes should add their specific parameters in the catalog)
        /// </summary>
        protected static readonly IEnumerable<ParameterBase> ParametersCatalogBase = new List<ParameterBase>()
        {
            new ParameterBase("minKeyPointsCount", DataType.Int32, MinKeyPointsDefaultValue, 1, int.MaxValue,
                position: MinKeyPointsPosition, specialCategory: IntervalEndPoint.MIN),
            new ParameterBase("uniquenessThreshold", DataType.Double, UniquenessThresholdDefaultValue, 0, 1,
                position: UniquenessThresholdPosition),
            new ParameterBase("scaleIncrement", DataType.Double, ScaleIncrementDefaultValue,
                minValue: 1, maxValue: 10, position: ScaleIncrementPosition),
            new ParameterBase("rotationBins", DataType.Int32, RotationBinsDefaultValue, minValue: 1,
                maxValue: 30, position: RotationBinsPosition),
            new ParameterBase("ransacThreshold", DataType.Double, RansacThresholdDefaultValue, minValue: 1,
                maxValue: 10, position: RansacThresholdPosition),

        };

        /// <summary>
        /// Load the parameters from a list
        /// </summary>
        /// <param name="paramList">The set of parameters to load</param>
        /// <exception cref="ArgumentNullException">if the parameter list is null</exception>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            // The null check runs before any indexing. Positions 0 to 4 are read first, and then
            // LoadDetectorParameters reads the positions after MaxBasePosition from the same list.
            if (paramList == null) throw new ArgumentNullException(nameof(paramList));
            // Each read uses a fixed position. The stored list must keep positions 0 to 4 in this
            // order for every derived feature match type.
            MinValidKeyPoints = paramList[MinKeyPointsPosition].Value.Parse<int>();
            UniquenessThreshold = paramList[UniquenessThresholdPosition].Value.Parse<double>();
            ScaleIncrement = paramList[ScaleIncrementPosition].Value.Parse<double>();
            RotationBins = paramList[RotationBinsPosition].Value.Parse<int>();
            RansacThreshold = paramList[RansacThresholdPosition].Value.Parse<double>();
            // The detector values are loaded last, from the same list. A derived class must place
            // its positions after MaxBasePosition so they do not collide with the shared values.
            LoadDetectorParameters(paramList);
        }

        /// <summary>
        /// Load detector parameters from a list
        /// </summary>
        /// <param name="paramList">Detector parameters</param>
        protected abstract void LoadDetectorParameters(IList<ProcessParamValue> paramList);
    }
}
