/*
 * Extends the Hough line settings with four values for an angle measurement: the id of an earlier
 * step result, a flag for drawing the found lines, and a minimum and maximum angle bounding the
 * measured scope. The new values sit at positions 5 to 8, counted from BaseMaxPosition, both in
 * the loaded value list and in the catalog. The catalog copies ParameterCatalogBase and appends
 * four entries. LoadParameters lets the base read positions 0 to 4 before reading its own, so a
 * stored list must hold at least nine entries.
 */
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

using System;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Models
{
    public class PointerAngleParameters : HoughVisionProcessParametersBase, IHoughLinesParameters
    {
        /// <summary>
        /// -1 serves both as the default step id and as the catalog minimum for that entry.
        /// </summary>
        public const int VstepIdDefaultValue = -1;
        public const bool DisplayLinesDefaultValue = false;
        public const double MinAngleDefaultValue = 0.0;
        public const double MaxAngleDefaultValue = 0.0;

        /// <summary>
        /// With BaseMaxPosition equal to 4, these give 5, 6, 7 and 8.
        /// </summary>
        public const int StepIdPosition = BaseMaxPosition + 1;
        public const int DisplayLinesPosition = BaseMaxPosition + 2;
        public const int MinAnglePosition = BaseMaxPosition + 3;
        public const int MaxAnglePosition = BaseMaxPosition + 4;

        #region Properties

        /// <summary>
        /// Id of a step result
        /// </summary>
        public int? StepId { get; protected set; }

        public bool DisplayLines { get; protected set; }

        /// <summary>
        /// Minimal angle of a measurement scope
        /// </summary>
        public double MinAngle { get; protected set; }

        /// <summary>
        /// Maximal angle of a measurement scope
        /// </summary>
        public double MaxAngle { get; protected set; }
        #region Overrides
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion Overrides
        #endregion Properties

        #region Methods

        /// <summary>
        /// Leaves StepId at -1 rather than null, and both angles at 0.0.
        /// </summary>
        public PointerAngleParameters() : base()
        {
            StepId = VstepIdDefaultValue;
            DisplayLines = DisplayLinesDefaultValue;
            MinAngle = MinAngleDefaultValue;
            MaxAngle = MaxAngleDefaultValue;
        }

        /// <summary>
        /// stepId may be passed as null here, and the angle bounds are stored as given.
        /// </summary>
        public PointerAngleParameters(double rhoResolution, double thetaResolution, int intersectionsThreshold, int minLineLength, int maxGapBetweenLines,
            int? stepId, bool displayLines, double minAngle, double maxAngle) : base(rhoResolution, thetaResolution, intersectionsThreshold, minLineLength, maxGapBetweenLines)
        {
            StepId = stepId;
            DisplayLines = displayLines;
            MinAngle = minAngle;
            MaxAngle = maxAngle;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="basedOn">Instance of <see cref="PointerAngleParameters"/> to copy</param>
        public PointerAngleParameters(PointerAngleParameters basedOn) : base(basedOn)
        {
            if (basedOn is null) throw new ArgumentNullException(nameof(basedOn));
            StepId = basedOn.StepId;
            DisplayLines = basedOn.DisplayLines;
            MinAngle = basedOn.MinAngle;
            MaxAngle = basedOn.MaxAngle;
        }

        #region Overrides

        /// <summary>
        /// The base call fills the five Hough settings from indexes 0 to 4; this override then
        /// reads indexes 5 to 8.
        /// </summary>
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            base.LoadParameters(paramList);
            // Unlike the other three values, the step id comes from the entry's VstepResultId
            // rather than from parsing Value.
            StepId = paramList[StepIdPosition].VstepResultId;
            DisplayLines = paramList[DisplayLinesPosition].Value.Parse<bool>();
            MinAngle = paramList[MinAnglePosition].Value.Parse<double>();
            MaxAngle = paramList[MaxAnglePosition].Value.Parse<double>();
        }

        /// <summary>
        /// Builds the result through the copy constructor, which copies the base Hough values and
        /// then the four angle-measurement values.
        /// </summary>
        public override object Clone()
            => new PointerAngleParameters(this);

        #endregion Overrides

        #endregion Methods

        #region Fields

        /// <summary>
        /// The Result entry uses DataType.VStepResult with a range of -1 to 10000. MinAngle and
        /// MaxAngle span -360 to 360, are hidden in preview, and carry the GreaterThan and LessThan
        /// parity types respectively.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>(ParameterCatalogBase)
        {
            new ParameterBase("Result",DataType.VStepResult, defaultValue: VstepIdDefaultValue, minValue: VstepIdDefaultValue, maxValue: 10000, position: StepIdPosition),
            new ParameterBase("DisplayLines",DataType.Boolean, defaultValue: DisplayLinesDefaultValue, position: DisplayLinesPosition),
            new ParameterBase("MinAngle",DataType.Double, defaultValue: MinAngleDefaultValue, minValue: -360, maxValue: 360, hideInPreview: true, parityType: ParityType.GreaterThan, position: MinAnglePosition),
            new ParameterBase("MaxAngle",DataType.Double, defaultValue: MaxAngleDefaultValue, minValue: -360, maxValue: 360, hideInPreview: true, parityType: ParityType.LessThan, position: MaxAnglePosition)
        };

        #endregion Fields
    }
}
