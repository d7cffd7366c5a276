using System;
using System.Collections.Generic;
using Emgu.CV.Features2D;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models
{
  /// <summary>
  /// Specifies the aggregation options for ORB keypoint scores.
  /// </summary>
  public enum ORBScoreType
  {
    /// <summary>
    /// Rank keypoints using the Harris corner measure.
    /// </summary>
    Harris = 0,

    /// <summary>
    /// Rank keypoints using the Fast-9 corner score.
    /// </summary>
    FastScore = 1
  }

  /// <summary>
  /// Combines the generic matching thresholds with ORB-specific detector options.
  /// A binary-descriptor matcher that ORB uses (via MatcherDistanceType) to pair descriptors:
  /// HammingDistance and Hamming2Distance. Choosing between them is determined by
  /// WTKA — the ORB "WTA_K" parameter (2, 3, or 4, similar to BRIEF's WTA_K).
  /// When WTKA = 2 (default), matching uses HammingDistance;
  /// when WTKA != 2, it uses Hamming2Distance.
  /// </summary>
  /// <remarks>
  /// Default ORB parameters as documented by OpenCV:
  /// NumberOfFeatures=500
  /// ScaleFactor=1.2
  /// NumberOfLevels=8
  /// EdgeThreshold=31
  /// FirstLevel=0
  /// WTKA=2
  /// ScoreType=Harris
  /// PatchSize=31
  /// FastThreshold=20
  /// </remarks>
  public class ORBFeatureMatchParameters : FeatureMatchParametersBase
  {
    #region Constants

    /// <summary>
    /// Numeric constant defining the default maximum number of ORB keypoints to generate.
    /// </summary>
    public const int NumberOfFeaturesDefaultValue = 500;

    /// <summary>
    /// Numeric constant defining the default per-pyramid scale factor used by ORB.
    /// </summary>
    public const double ScaleFactorDefaultValue = 1.2;

    /// <summary>
    /// Numeric constant defining the default number of pyramid decimation levels ORB builds.
    /// </summary>
    public const int NumberOfLevelsDefaultValue = 8;

    /// <summary>
    /// Numeric constant defining the default distance from the image border ORB preserves.
    /// </summary>
    public const int EdgeThresholdDefaultValue = 31;

    /// <summary>
    /// Numeric constant defining the default pyramid layer used to cache descriptors (normally 0).
    /// </summary>
    public const int FirstLevelDefaultValue = 0;

    /// <summary>
    /// Numeric constant defining the deault WTA_K parameter controlling ORB corner scoring.
    /// </summary>
    public const int WTKADefaultValue = 2;

    /// <summary>
    /// Enumeration default that selects the corner metric used for ranking ORB keypoints.
    /// </summary>
    public const ORBScoreType ScoreTypeDefaultValue = ORBScoreType.Harris;

    /// <summary>
    /// Numeric constant defining the default window size (patch) used when scoring each keypoint.
    /// </summary>
    public const int PatchSizeDefaultValue = 31;

    /// <summary>
    /// Numeric constant defining the default intensity delta the FAST detector uses to score corners.
    /// </summary>
    public const int FastThresholdDefaultValue = 20;

    /// <summary>
    /// Index of the 'number of features' value.
    /// </summary>
    public const int NumberOfFeaturesPosition = 5;

    /// <summary>
    /// Index of the 'scale factor' value.
    /// </summary>
    public const int ScaleFactorPosition = 6;

    /// <summary>
    /// Index of the 'number of levels' value.
    /// </summary>
    public const int NumberOfLevelsPosition = 7;

    /// <summary>
    /// Index of the 'edge threshold' value.
    /// </summary>
    public const int EdgeThresholdPosition = 8;

    /// <summary>
    /// Index of the 'first level' value.
    /// </summary>
    public const int FirstLevelPosition = 9;

    /// <summary>
    /// Index of the 'WTK-A' value.
    /// </summary>
    public const int WTKAPosition = 10;

    /// <summary>
    /// Index of the 'score type' value.
    /// </summary>
    public const int ScoreTypePosition = 11;

    /// <summary>
    /// Index of the 'patch size' value.
    /// </summary>
    public const int PatchSizePosition = 12;

    /// <summary>
    /// Index of the 'fast threshold' value.
    /// </summary>
    public const int FastThresholdPosition = 13;

    #endregion Constants

    #region Static Parameters

    /// <summary>
    /// Defines the fixed ORB-specific parameter metadata, extending the default set.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic =
      new List<ParameterBase>(ParametersCatalogBase)
      {
        new ParameterBase("numberOfFeatures",   DataType.Int32, NumberOfFeaturesDefaultValue, 1, int.MaxValue, ParityType.None, true, null, true, false, null, NumberOfFeaturesPosition),
        new ParameterBase("scaleFactor",        DataType.Double, ScaleFactorDefaultValue, 1, 10, position: ScaleFactorPosition),
        new ParameterBase("numberOfLevels",     DataType.Int32, NumberOfLevelsDefaultValue, 1, 100, position: NumberOfLevelsPosition),
        new ParameterBase("edgeThreshold",      DataType.Int32, EdgeThresholdDefaultValue, 1, 255, position: EdgeThresholdPosition),
        new ParameterBase("firstLevel",         DataType.Int32, FirstLevelDefaultValue, 0, 15, position: FirstLevelPosition),
        new ParameterBase("WTKA",               DataType.Int32, WTKADefaultValue, 2, 4, position: WTKAPosition),
        new ParameterBase("scoreType",          DataType.Enum, (byte)ScoreTypeDefaultValue, enumType: typeof(ORBScoreType), position: ScoreTypePosition),
        new ParameterBase("patchSize",          DataType.Int32, PatchSizeDefaultValue, 0, 255, position: PatchSizePosition),
        new ParameterBase("fastThreshold",      DataType.Int32, FastThresholdDefaultValue, 0, 255, position: FastThresholdPosition)
      };

    #endregion Static Parameters

    #region Parameters

    /// <summary>
    /// The maximum amount of features ORB will try to generate.
    /// </summary>
    public int NumberOfFeatures { get; protected set; }

    /// <summary>
    /// The pyramid scale factor ratio that ORB uses between levels.
    /// </summary>
    public double ScaleFactor { get; protected set; }

    /// <summary>
    /// The number of pyramid levels ORB builds during detection.
    /// </summary>
    public int Levels { get; protected set; }

    /// <summary>
    /// The level used to cache descriptors (0 is the most common).
    /// </summary>
    public int FirstLevel { get; protected set; }

    /// <summary>
    /// The minimum distance from the image border ORB preserves when scanning.
    /// </summary>
    public int EdgeThreshold { get; protected set; }

    /// <summary>
    /// The ORB WTK-A parameter that controls how descriptors are computed and matched.
    /// </summary>
    public int WTKA { get; protected set; }

    /// <summary>
    /// Selects the metric used to rank ORB keypoints (Harris or Fast-9).
    /// </summary>
    public ORBScoreType ScoreType { get; protected set; }

    /// <summary>
    /// The window size (patch) ORB uses when scoring each keypoint.
    /// </summary>
    public int PatchSize { get; protected set; }

    /// <summary>
    /// The intensity delta the FAST detector uses to score corners while ranking ORB keypoints.
    /// </summary>
    public int FastThreshold { get; protected set; }

    /// <summary>
    /// Gets the per-parameter metadata for ORB.
    /// </summary>
    /// <inheritdoc />
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <inheritdoc />
    public override DistanceType MatcherDistanceType =>
      WTKA == 2 ? DistanceType.Hamming : DistanceType.Hamming2;

    /// <inheritdoc />
    public override FeatureDetectorType FeatureDetectorType => FeatureDetectorType.ORB;

    /// <inheritdoc />
    protected override int DetectorExpectedCount => 9;

    #endregion Parameters

    #region Constructors

    /// <summary>
    /// Creates a ORB parameter set with default values.
    /// </summary>
    public ORBFeatureMatchParameters()
    {
      // Set defaults
      NumberOfFeatures = NumberOfFeaturesDefaultValue;
      // Each default equals the one declared in its catalogue entry, so a fresh instance matches
      // the advertised defaults. WTKA = 2 makes MatcherDistanceType resolve to Hamming.
      ScaleFactor = ScaleFactorDefaultValue;
      Levels = NumberOfLevelsDefaultValue;
      EdgeThreshold = EdgeThresholdDefaultValue;
      FirstLevel = FirstLevelDefaultValue;
      WTKA = WTKADefaultValue;
      ScoreType = ScoreTypeDefaultValue;
      PatchSize = PatchSizeDefaultValue;
      FastThreshold = FastThresholdDefaultValue;
    }

    /// <summary>
    /// Creates an ORB parameter set from explicit values.
    /// </summary>
    /// <param name="minValidKeyPoints">Minimum number of keypoints that must be detected.</param>
    /// <param name="uniquenessThreshold">Maximum allowed Lowe ratio.</param>
    /// <param name="scaleIncrement">Scale increment applied during Hough voting.</param>
    /// <param name="rotationBins">Number of rotational bins used during Hough voting.</param>
    /// <param name="ransacThreshold">RANSAC reprojection threshold.</param>
    /// <param name="numberOfFeatures">Maximum number of ORB keypoints to generate.</param>
    /// <param name="scaleFactor">Scale factor applied between pyramid levels.</param>
    /// <param name="levels">Amount of pyramid levels processed by ORB.</param>
    /// <param name="edgeThreshold">Distance from the image border maintained by ORB.</param>
    /// <param name="firstLevel">Pyramid level used to cache descriptors.</param>
    /// <param name="wTKA">WTKA parameter controlling how descriptors are computed.</param>
    /// <param name="scoreType">Method used to rank keypoints.</param>
    /// <param name="patchSize">Size of the window scored for each keypoint.</param>
    /// <param name="fastThreshold">Intensity difference threshold used by FAST-based scoring.</param>
    public ORBFeatureMatchParameters(int minValidKeyPoints, double uniquenessThreshold,
                                     double scaleIncrement, int rotationBins, double ransacThreshold,
                                     int numberOfFeatures, double scaleFactor, int levels,
                                     int edgeThreshold, int firstLevel, int wTKA,
                                     ORBScoreType scoreType, int patchSize, int fastThreshold)
      : base(minValidKeyPoints, uniquenessThreshold, scaleIncrement, rotationBins, ransacThreshold)
    {
      // Values are stored as passed. Nothing here checks them against the catalogue limits, so
      // callers keep, for example, WTKA within 2..4 and numberOfFeatures at 1 or more.
      NumberOfFeatures = numberOfFeatures;
      ScaleFactor = scaleFactor;
      Levels = levels;
      EdgeThreshold = edgeThreshold;
      FirstLevel = firstLevel;
      // This alone selects the matcher distance: 2 gives Hamming, while 3 or 4 give Hamming2.
      WTKA = wTKA;
      ScoreType = scoreType;
      PatchSize = patchSize;
      FastThreshold = fastThreshold;
    }

    /// <summary>
    /// Creates a new ORB parameter set based on another instance.
    /// </summary>
    /// <param name="basedOn">The existing parameter set.</param>
    public ORBFeatureMatchParameters(ORBFeatureMatchParameters basedOn) : base(basedOn)
    {
      // This check runs only after base(basedOn) has executed, so a null argument reaches the base
      // constructor before this throw.
      if (basedOn is null) throw new ArgumentNullException(nameof(basedOn));
      // Every ORB-specific property is copied here. A property added to this class must also be
      // copied here, or Clone will silently reset it to the type default.
      NumberOfFeatures = basedOn.NumberOfFeatures;
      ScaleFactor = basedOn.ScaleFactor;
      Levels = basedOn.Levels;
      EdgeThreshold = basedOn.EdgeThreshold;
      FirstLevel = basedOn.FirstLevel;
      WTKA = basedOn.WTKA;
      ScoreType = basedOn.ScoreType;
      PatchSize = basedOn.PatchSize;
      FastThreshold = basedOn.FastThreshold;
    }

    #endregion Constructors

    #region Methods

    /// <inheritdoc />
    protected override void LoadDetectorParameters(IList<ProcessParamValue> paramList)
    {
      // Values are read by fixed index, not by name. The list must follow catalogue order, with
      // the base settings ahead of these and the nine detector values at 5..13, matching
      // DetectorExpectedCount = 9. A list with fewer than 14 entries fails at the indexer.
      if (paramList is null) throw new ArgumentNullException(nameof(paramList));

      // Parsed values are not checked against the catalogue limits here.
      NumberOfFeatures = paramList[NumberOfFeaturesPosition].Value.Parse<int>();
      ScaleFactor = paramList[ScaleFactorPosition].Value.Parse<double>();
      // The Levels property is stored under the catalogue name "numberOfLevels".
      Levels = paramList[NumberOfLevelsPosition].Value.Parse<int>();
      EdgeThreshold = paramList[EdgeThresholdPosition].Value.Parse<int>();
      FirstLevel = paramList[FirstLevelPosition].Value.Parse<int>();
      WTKA = paramList[WTKAPosition].Value.Parse<int>();
      // The catalogue stores this default as a byte, so Harris = 0 and FastScore = 1. The stored
      // value must parse back to one of these ORBScoreType members.
      ScoreType = paramList[ScoreTypePosition].Value.Parse<ORBScoreType>();
      PatchSize = paramList[PatchSizePosition].Value.Parse<int>();
      FastThreshold = paramList[FastThresholdPosition].Value.Parse<int>();
    }

    /// <summary>
    /// Creates a parameter set that duplicates this instance.
    /// </summary>
    /// <returns>A new ORB parameter set.</returns>
    public override object Clone()
    {
      // This goes through the copy constructor, so the clone has the same runtime type and the
      // same base and ORB values.
      return new ORBFeatureMatchParameters(this);
    }

    #endregion Methods
  }
}
