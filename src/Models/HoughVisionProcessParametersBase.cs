/*
 * Holds five Hough line-search settings: rho and theta resolution, intersection threshold, minimum
 * line length and maximum gap between lines. It is abstract, so subclasses add their own settings.
 * Values come from defaults, explicit arguments, a copy, or LoadParameters, which reads indexes 0
 * to 4 of a stored value list. ParameterCatalogBase describes the same five entries at the same
 * positions. BaseMaxPosition marks the last of these, so a subclass numbers its own entries after
 * it; PointerAngleParameters, for example, starts from 5.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Utilities;
using GALMEZA.Vision.DB;

using System;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    public abstract class HoughVisionProcessParametersBase : VisionProcessParameters, Interfaces.IHoughLinesParameters
    {
        public const double RhoResolutionDefaultValue = 1.0;
        public const double ThetaResolutionDefaultValue = 1.0;
        public const int IntersectionsThresholdDefaultValue = 95;
        public const int MinLineLengthDefaultValue = 50;
        public const int MaxGapBetweenLinesDefaultValue = 65;

        /// <summary>
        /// These indexes serve both the loaded value list and the catalog entries, so changing one
        /// requires changing the other.
        /// </summary>
        public const int RhoResolutionPosition = 0;
        public const int ThetaResolutionPosition = 1;
        public const int IntersectionsThresholdPosition = 2;
        public const int MinLineLengthPosition = 3;
        public const int MaxGapBetweenLinesPosition = 4;

        /// <summary>
        /// Equals 4, the last base index. Subclasses add 1, 2 and so on to it so their positions
        /// start after the base entries.
        /// </summary>
        public const int BaseMaxPosition = MaxGapBetweenLinesPosition;

        #region Properties

        public double RhoResolution { get; protected set; }

        public double ThetaResolution { get; protected set; }

        public int IntersectionsThreshold { get; protected set; }

        public int MinLineLength { get; protected set; }

        public int MaxGapBetweenLines { get; protected set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A subclass's default constructor runs this first, then sets its own defaults.
        /// </summary>
        public HoughVisionProcessParametersBase()
        {
            RhoResolution = RhoResolutionDefaultValue;
            ThetaResolution = ThetaResolutionDefaultValue;
            IntersectionsThreshold = IntersectionsThresholdDefaultValue;
            MinLineLength = MinLineLengthDefaultValue;
            MaxGapBetweenLines = MaxGapBetweenLinesDefaultValue;
        }

        /// <summary>
        /// Values are stored as given; the ranges in ParameterCatalogBase are not applied here.
        /// </summary>
        public HoughVisionProcessParametersBase(double rhoResolution, double thetaResolution, int intersectionsThreshold, int minLineLength, int maxGapBetweenLines)
        {
            RhoResolution = rhoResolution;
            ThetaResolution = thetaResolution;
            IntersectionsThreshold = intersectionsThreshold;
            MinLineLength = minLineLength;
            MaxGapBetweenLines = maxGapBetweenLines;
        }

        /// <summary>
        /// Copy constructor for derivative classes to call
        /// </summary>
        /// <param name="basedOn">Instance of <see cref="HoughVisionProcessParametersBase"/> to copy</param>
        public HoughVisionProcessParametersBase(HoughVisionProcessParametersBase basedOn)
        {
            // As the base constructor, this check runs before any subclass copy code reads
            // basedOn.
            if (basedOn is null) throw new System.ArgumentNullException(nameof(basedOn));
            RhoResolution = basedOn.RhoResolution;
            ThetaResolution = basedOn.ThetaResolution;
            IntersectionsThreshold = basedOn.IntersectionsThreshold;
            MinLineLength = basedOn.MinLineLength;
            MaxGapBetweenLines = basedOn.MaxGapBetweenLines;
        }

        #region Overrides


        /// <summary>
        /// Loads <see cref="VisionProcessParameters"/> specific properties using Process Parameters. Necessary for deserialization.
        /// </summary>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            // Needs at least five entries. The two resolutions parse as double and the other three
            // as int, matching each catalog entry's DataType. An override that calls this first,
            // as PointerAngleParameters does, keeps the base values loaded.
            RhoResolution = paramList[RhoResolutionPosition].Value.Parse<double>();
            ThetaResolution = paramList[ThetaResolutionPosition].Value.Parse<double>();
            IntersectionsThreshold = paramList[IntersectionsThresholdPosition].Value.Parse<int>();
            MinLineLength = paramList[MinLineLengthPosition].Value.Parse<int>();
            MaxGapBetweenLines = paramList[MaxGapBetweenLinesPosition].Value.Parse<int>();
        }

        #endregion Overrides

        #endregion Methods

        #region Fields

        /// <summary>
        /// Subclass catalogs copy this list into a new one and append to it. Theta ranges from 1 to
        /// 359 and the other settings top out at 10000. The gap entry is named
        /// L_maxGapsBetweenLines, but loading goes by position, so the name does not affect which
        /// value fills MaxGapBetweenLines.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogBase = new List<ParameterBase>
        {
            new ParameterBase("L_rhoResolution", DataType.Double, defaultValue: RhoResolutionDefaultValue, minValue: 1, maxValue: 10000, position: RhoResolutionPosition),
            new ParameterBase("L_thetaResolution", DataType.Double, defaultValue: ThetaResolutionDefaultValue, minValue: 1, maxValue: 359, position: ThetaResolutionPosition),
            new ParameterBase("L_intersectionsThreshold", DataType.Int32, defaultValue: IntersectionsThresholdDefaultValue, minValue: 0, maxValue: 10000, position: IntersectionsThresholdPosition),
            new ParameterBase("L_minLineLength", DataType.Int32, defaultValue: MinLineLengthDefaultValue, minValue: 0, maxValue: 10000, position: MinLineLengthPosition),
            new ParameterBase("L_maxGapsBetweenLines", DataType.Int32, defaultValue: MaxGapBetweenLinesDefaultValue, minValue: 0, maxValue: 10000, position: MaxGapBetweenLinesPosition)
        };

        #endregion Fields
    }
}
