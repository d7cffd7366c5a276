/*
 * Configures the BRISK and SIFT keypoint detectors for feature matching. Each class adds its
 * detector's settings to those kept by FeatureMatchParametersBase, which receives the five shared
 * matching values through the constructors. A set can be built from constant defaults, from
 * explicit values, or as a copy of another set, and Clone uses the copy to give a separate
 * instance. LoadDetectorParameters fills the detector settings from a stored value list by fixed
 * index. Each class's static catalog puts the matching entry at that same index, so a position
 * constant, its catalog entry and its load line must change together.
 */
using Emgu.CV.Features2D;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Utilities;
using GALMEZA.Vision.DB;

using System;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// BRISK settings stored at indexes 5, 6 and 7. In the catalog list they follow the entries
    /// copied from ParametersCatalogBase.
    /// </summary>
    public class BriskFeatureMatchParameters : FeatureMatchParametersBase
    {
        public const int ThresholdDefaultValue = 30;
        public const int OctavesDefaultValue = 3;
        public const int PatternScaleDefaultValue = 1;

        /// <summary>
        /// These indexes serve both the stored value list read by LoadDetectorParameters and the
        /// catalog entries' position arguments.
        /// </summary>
        public const int ThresholdPosition = 5;
        public const int OctavesPosition = 6;
        public const int PatternScalePosition = 7;

        #region Properties

        public int Threshold { get; protected set; }

        public int Octaves { get; protected set; }

        public int PatternScale { get; protected set; }

        #region Overrides
        public override FeatureDetectorType FeatureDetectorType => FeatureDetectorType.Brisk;

        /// <summary>
        /// BRISK descriptors are binary strings, so the matcher compares them by Hamming distance.
        /// </summary>
        public override DistanceType MatcherDistanceType => DistanceType.Hamming;

        /// <summary>
        /// Equals the number of BRISK-specific settings: Threshold, Octaves and PatternScale.
        /// </summary>
        protected override int DetectorExpectedCount => 3;

        /// <summary>
        /// Every instance returns the same shared static list.
        /// </summary>
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion Overrides

        #endregion Properties

        #region Methods

        /// <summary>
        /// The base default constructor sets the shared values first, then the three BRISK values
        /// take their constants: 30, 3 and 1.
        /// </summary>
        public BriskFeatureMatchParameters() : base()
        {
            Threshold = ThresholdDefaultValue;
            Octaves = OctavesDefaultValue;
            PatternScale = PatternScaleDefaultValue;
        }

        /// <summary>
        /// The first five arguments pass to the base unchanged. The last three are stored as given,
        /// with no check against the catalog ranges, so a threshold of 0 would be kept.
        /// </summary>
        public BriskFeatureMatchParameters(int minValidKeyPoints, double uniquenessThreshold, double scaleIncrement, int rotationBins,
            double ransacThreshold, int threshold, int octaves, int patternScale) :
            base(minValidKeyPoints, uniquenessThreshold, scaleIncrement, rotationBins, ransacThreshold)
        {
            Threshold = threshold;
            Octaves = octaves;
            PatternScale = patternScale;
        }

        public BriskFeatureMatchParameters(BriskFeatureMatchParameters basedOn) : base(basedOn)
        {
            // The base constructor runs before this body, so this check is reached only after
            // base(basedOn) has already been called with the same argument.
            if (basedOn is null) throw new System.ArgumentNullException(nameof(basedOn));
            Threshold = basedOn.Threshold;
            Octaves = basedOn.Octaves;
            PatternScale = basedOn.PatternScale;
        }

        #region Overrides

        /// <summary>
        /// Reads indexes 5, 6 and 7 and parses each Value to int, so the list must hold at least
        /// eight entries.
        /// </summary>
        protected override void LoadDetectorParameters(IList<ProcessParamValue> paramList)
        {
            if (paramList is null) throw new ArgumentNullException(nameof(paramList));

            Threshold = paramList[ThresholdPosition].Value.Parse<int>();
            Octaves = paramList[OctavesPosition].Value.Parse<int>();
            PatternScale = paramList[PatternScalePosition].Value.Parse<int>();
        }

        /// <summary>
        /// Builds the result through the copy constructor, so the clone starts with this instance's
        /// BRISK values, and later loads into one leave the other's BRISK properties unchanged.
        /// </summary>
        public override object Clone()
            => new BriskFeatureMatchParameters(this);

        #endregion Overrides

        #endregion Methods

        #region Fields

        /// <summary>
        /// Starts from the shared catalog entries and appends the BRISK entries, so the editor
        /// lists base settings first. The threshold is an intensity difference, from 1 to 255.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>(ParametersCatalogBase)
        {
            new ParameterBase("threshold",DataType.Int32, defaultValue: ThresholdDefaultValue, minValue: 1, maxValue: 255, position: ThresholdPosition),
            new ParameterBase("octaves",DataType.Int32, defaultValue: OctavesDefaultValue, minValue: 1, maxValue: 10, position: OctavesPosition),
            new ParameterBase("patternScale",DataType.Int32, defaultValue: PatternScaleDefaultValue, minValue: 1, maxValue: 10, position: PatternScalePosition)
        };

        #endregion Fields
    }

    public class SIFTFeatureMatchParameters : FeatureMatchParametersBase
    {
        public const int NumberOfFeaturesDefaultValue = 5000;
        public const int OctavesDefaultValue = 3;
        public const double ContrastThresholdDefaultValue = 0.04;
        public const double EdgeThresholdDefaultValue = 10.0;
        public const double SigmaDefaultValue = 1.6;

        /// <summary>
        /// The indexes run from 5 to 9, so a list passed to LoadDetectorParameters needs at least
        /// ten entries.
        /// </summary>
        public const int NumberOfFeaturesPosition = 5;
        public const int OctavesPosition = 6;
        public const int ContrastThresholdPosition = 7;
        public const int EdgeThresholdPosition = 8;
        public const int SigmaPosition = 9;

        #region Properties

        #region Overrides
        public override FeatureDetectorType FeatureDetectorType => FeatureDetectorType.SIFT;

        /// <summary>
        /// SIFT descriptors are floating-point vectors, so the matcher uses L2 distance rather than
        /// Hamming.
        /// </summary>
        public override DistanceType MatcherDistanceType => DistanceType.L2;

        /// <summary>
        /// Equals the number of SIFT-specific settings, NumberOfFeatures through Sigma.
        /// </summary>
        protected override int DetectorExpectedCount => 5;

        #endregion Overrides

        public int NumberOfFeatures { get; protected set; }

        public int Octaves { get; protected set; }

        public double ContrastThreshold { get; protected set; }

        public double EdgeThreshold { get; protected set; }

        public double Sigma { get; protected set; }

        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion Properties

        #region Methods

        /// <summary>
        /// The shared values come from the base default constructor. The SIFT values take their
        /// constants: 5000, 3, 0.04, 10.0 and 1.6.
        /// </summary>
        public SIFTFeatureMatchParameters() : base()
        {
            NumberOfFeatures = NumberOfFeaturesDefaultValue;
            Octaves = OctavesDefaultValue;
            ContrastThreshold = ContrastThresholdDefaultValue;
            EdgeThreshold = EdgeThresholdDefaultValue;
            Sigma = SigmaDefaultValue;
        }

        /// <summary>
        /// The five SIFT arguments are stored as given, with no check against the catalog ranges.
        /// </summary>
        public SIFTFeatureMatchParameters(int minValidKeyPoints, double uniquenessThreshold, double scaleIncrement, int rotationBins,
            double ransacThreshold, int numberOfFeatures, int octaves, double contrastThreshold, double edgeThreshold, double sigma) :
            base(minValidKeyPoints, uniquenessThreshold, scaleIncrement, rotationBins, ransacThreshold)
        {
            NumberOfFeatures = numberOfFeatures;
            Octaves = octaves;
            ContrastThreshold = contrastThreshold;
            EdgeThreshold = edgeThreshold;
            Sigma = sigma;
        }

        /// <summary>
        /// Copies every SIFT value from basedOn after the base constructor has copied the shared
        /// ones.
        /// </summary>
        public SIFTFeatureMatchParameters(SIFTFeatureMatchParameters basedOn) : base(basedOn)
        {
            if (basedOn is null) throw new ArgumentNullException(nameof(basedOn));
            NumberOfFeatures = basedOn.NumberOfFeatures;
            Octaves = basedOn.Octaves;
            ContrastThreshold = basedOn.ContrastThreshold;
            EdgeThreshold = basedOn.EdgeThreshold;
            Sigma = basedOn.Sigma;
        }

        #region Overrides

        /// <summary>
        /// Parses the first two entries as int and the last three as double, matching each catalog
        /// entry's DataType.
        /// </summary>
        protected override void LoadDetectorParameters(IList<ProcessParamValue> paramList)
        {
            NumberOfFeatures = paramList[NumberOfFeaturesPosition].Value.Parse<int>();
            Octaves = paramList[OctavesPosition].Value.Parse<int>();
            ContrastThreshold = paramList[ContrastThresholdPosition].Value.Parse<double>();
            EdgeThreshold = paramList[EdgeThresholdPosition].Value.Parse<double>();
            Sigma = paramList[SigmaPosition].Value.Parse<double>();
        }

        /// <summary>
        /// Builds the result through the copy constructor, so the clone holds the same SIFT values
        /// as this instance.
        /// </summary>
        public override object Clone()
            => new SIFTFeatureMatchParameters(this);

        #endregion Overrides

        #endregion Methods

        #region Fields

        /// <summary>
        /// Base entries come first, then five SIFT entries. numberOfFeatures is created with
        /// canBeModified false, and the entry for Octaves is named octaveLayers. Loading goes by
        /// position, not name, so that name difference does not change which property is filled.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>(ParametersCatalogBase)
        {
            new ParameterBase("numberOfFeatures",DataType.Int32, defaultValue: NumberOfFeaturesDefaultValue, minValue: 0, maxValue: int.MaxValue, canBeModified: false, position: NumberOfFeaturesPosition),
            new ParameterBase("octaveLayers",DataType.Int32, defaultValue: OctavesDefaultValue, minValue: 1, maxValue: 10, position: OctavesPosition),
            new ParameterBase("contrastThreshold",DataType.Double, defaultValue: ContrastThresholdDefaultValue, minValue: 0.01, maxValue: 10, position: ContrastThresholdPosition),
            new ParameterBase("edgeThreshold",DataType.Double, defaultValue: EdgeThresholdDefaultValue, minValue: 1.0, maxValue: 255.0, position: EdgeThresholdPosition),
            new ParameterBase("sigma",DataType.Double, defaultValue: SigmaDefaultValue, minValue: 0.1, maxValue: 10.0, position: SigmaPosition)
        };

        #endregion Fields
    }
}
