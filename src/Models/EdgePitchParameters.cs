/*
 * Holds the fourteen settings of an edge-pitch measurement. Six of them describe how edges are
 * found along a scan: direction, filter width, sensitivity, minimum edge value, transition
 * direction and maximum edge count. The rest are a first-edge direction, a pitch type, count and
 * pitch limits, and whether detected edges are drawn and how thick. Every setting has a default
 * constant and a position constant, and ParameterCatalogStatic lists one ParameterBase per setting
 * in that same position order, returned through ParameterCatalog. Values come from the defaults,
 * from explicit arguments, from another instance (the path Clone uses), or from LoadParameters
 * reading a positional list. Outside code can only read the properties; setting them is limited to
 * this class and its subclasses.
 */
namespace GALMEZA.Vision.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using GALMEZA.CommonModels;
    using GALMEZA.CommonModels.Parameter;
    using GALMEZA.Extensions;
    using GALMEZA.Vision.Core.Interfaces;
    using GALMEZA.Vision.DB;

    /// <summary>
    /// Class EdgePitchParameters.
    /// Implements the <see cref="VisionProcessParameters" />
    /// Implements the <see cref="IProjectedEdgeDetectionParameters" />
    /// </summary>
    /// <seealso cref="VisionProcessParameters" />
    /// <seealso cref="IProjectedEdgeDetectionParameters" />
    public class EdgePitchParameters : VisionProcessParameters, IProjectedEdgeDetectionParameters
    {
        #region Constants

        /// <summary>
        /// The orientation default value
        /// </summary>
        public const EdgeScanDirection OrientationDefaultValue = EdgeScanDirection.LeftToRight;

        /// <summary>
        /// The filter width default value
        /// </summary>
        public const int FilterWidthDefaultValue = 5;

        /// <summary>
        /// The edge sensitivity default value
        /// </summary>
        public const double EdgeSensitivityDefaultValue = 30;

        /// <summary>
        /// The lower edge intensity default value
        /// </summary>
        public const double LowerEdgeIntensityDefaultValue = 5;

        /// <summary>
        /// The transition directions default value
        /// </summary>
        public const EdgeTransitionDirections TransitionDirectionsDefaultValue = EdgeTransitionDirections.Both;

        /// <summary>
        /// The maximum edge count default value
        /// </summary>
        public const int MaxEdgeCountDefaultValue = 100;

        /// <summary>
        /// The first edge direction default value
        /// </summary>
        public const EdgeTransitionDirections FirstEdgeDirectionDefaultValue = EdgeTransitionDirections.Both;

        /// <summary>
        /// The edge pitch type default value
        /// </summary>
        public const EdgePitchType EdgePitchTypeDefaultValue = EdgePitchType.Gap;

        /// <summary>
        /// The minimum count default value
        /// </summary>
        public const int MinCountDefaultValue = 0;

        /// <summary>
        /// The maximum count default value
        /// </summary>
        public const int MaxCountDefaultValue = 0;

        /// <summary>
        /// The minimum pitch default value
        /// </summary>
        public const int MinPitchDefaultValue = 0;

        /// <summary>
        /// The maximum pitch default value
        /// </summary>
        public const int MaxPitchDefaultValue = 0;

        /// <summary>
        /// The draw edges default value
        /// </summary>
        public const bool DrawEdgesDefaultValue = false;

        /// <summary>
        /// The line thickness default value
        /// </summary>
        public const int LineThicknessDefaultValue = 1;

        /// <summary>
        /// The orientation position
        /// </summary>
        public const int OrientationPosition = 0;

        /// <summary>
        /// The filter width position
        /// </summary>
        public const int FilterWidthPosition = 1;

        /// <summary>
        /// The edge sensitivity position
        /// </summary>
        public const int EdgeSensitivityPosition = 2;

        /// <summary>
        /// The lower edge intensity position
        /// </summary>
        public const int LowerEdgeIntensityPosition = 3;

        /// <summary>
        /// The transition directions position
        /// </summary>
        public const int TransitionDirectionsPosition = 4;

        /// <summary>
        /// The maximum edge count position
        /// </summary>
        public const int MaxEdgeCountPosition = 5;

        /// <summary>
        /// The first edge direction position
        /// </summary>
        public const int FirstEdgeDirectionPosition = 6;

        /// <summary>
        /// The edge pitch type position
        /// </summary>
        public const int EdgePitchTypePosition = 7;

        /// <summary>
        /// The minimum count position
        /// </summary>
        public const int MinCountPosition = 8;

        /// <summary>
        /// The maximum count position
        /// </summary>
        public const int MaxCountPosition = 9;

        /// <summary>
        /// The minimum pitch position
        /// </summary>
        public const int MinPitchPosition = 10;

        /// <summary>
        /// The maximum pitch position
        /// </summary>
        public const int MaxPitchPosition = 11;

        /// <summary>
        /// The draw edges position
        /// </summary>
        public const int DrawEdgesPosition = 12;

        /// <summary>
        /// The line thickness position
        /// </summary>
        public const int LineThicknessPosition = 13;

        /// <summary>
        /// The parameter catalog static
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
                                                                                               {
                                                                                                   new ParameterBase(
                                                                                                       "scanDirection",
                                                                                                       DataType
                                                                                                          .Enum,
                                                                                                       OrientationDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       typeof(
                                                                                                           EdgeScanDirection),
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       OrientationPosition),
                                                                                                   new ParameterBase(
                                                                                                       "windowSize",
                                                                                                       DataType
                                                                                                          .UInt32,
                                                                                                       FilterWidthDefaultValue,
                                                                                                       0,
                                                                                                       100,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       FilterWidthPosition),
                                                                                                   new ParameterBase(
                                                                                                       "sensitivity",
                                                                                                       DataType
                                                                                                          .Double,
                                                                                                       EdgeSensitivityDefaultValue,
                                                                                                       1,
                                                                                                       100,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       EdgeSensitivityPosition),
                                                                                                   new ParameterBase(
                                                                                                       "minEdgeValue",
                                                                                                       DataType
                                                                                                          .Double,
                                                                                                       LowerEdgeIntensityDefaultValue,
                                                                                                       1,
                                                                                                       255,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       LowerEdgeIntensityPosition),
                                                                                                   new ParameterBase(
                                                                                                       "edgeDirection",
                                                                                                       DataType
                                                                                                          .Enum,
                                                                                                       TransitionDirectionsDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       typeof(
                                                                                                           EdgeTransitionDirections),
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       TransitionDirectionsPosition),
                                                                                                   new ParameterBase(
                                                                                                       "maxEdgeCount",
                                                                                                       DataType
                                                                                                          .UInt32,
                                                                                                       MaxEdgeCountDefaultValue,
                                                                                                       1,
                                                                                                       50000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MaxEdgeCountPosition),
                                                                                                   new ParameterBase(
                                                                                                       "firstEdgeDirection",
                                                                                                       DataType
                                                                                                          .Enum,
                                                                                                       FirstEdgeDirectionDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       typeof(
                                                                                                           EdgeTransitionDirections),
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       FirstEdgeDirectionPosition),
                                                                                                   new ParameterBase(
                                                                                                       "edgePitchType",
                                                                                                       DataType
                                                                                                          .Enum,
                                                                                                       EdgePitchTypeDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       typeof(
                                                                                                           EdgePitchType),
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       EdgePitchTypePosition),
                                                                                                   new ParameterBase(
                                                                                                       "MinCount",
                                                                                                       DataType
                                                                                                          .UInt32,
                                                                                                       MinCountDefaultValue,
                                                                                                       0,
                                                                                                       50000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       true,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MinCountPosition),
                                                                                                   new ParameterBase(
                                                                                                       "MaxCount",
                                                                                                       DataType
                                                                                                          .UInt32,
                                                                                                       MaxCountDefaultValue,
                                                                                                       0,
                                                                                                       50000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       true,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MaxCountPosition),
                                                                                                   new ParameterBase(
                                                                                                       "minPitch",
                                                                                                       DataType
                                                                                                          .Double,
                                                                                                       MinPitchDefaultValue,
                                                                                                       0,
                                                                                                       2000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       true,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MinPitchPosition),
                                                                                                   new ParameterBase(
                                                                                                       "maxPitch",
                                                                                                       DataType
                                                                                                          .Double,
                                                                                                       MaxPitchDefaultValue,
                                                                                                       0,
                                                                                                       2000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       true,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MaxPitchPosition),
                                                                                                   new ParameterBase(
                                                                                                       "drawEdges",
                                                                                                       DataType
                                                                                                          .Boolean,
                                                                                                       DrawEdgesDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       DrawEdgesPosition),
                                                                                                   new ParameterBase(
                                                                                                       "lineThickness",
                                                                                                       DataType
                                                                                                          .UInt32,
                                                                                                       LineThicknessDefaultValue,
                                                                                                       1,
                                                                                                       5,
                                                                                                       ParityType.Odd,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       LineThicknessPosition)
                                                                                               };

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public EdgeScanDirection ScanDirection { get; protected set; }

        /// <inheritdoc />
        public int FilterWidth { get; protected set; }

        /// <inheritdoc />
        public double EdgeSensitivity { get; protected set; }

        /// <inheritdoc />
        public double LowerEdgeIntensity { get; protected set; }

        /// <inheritdoc />
        public EdgeTransitionDirections TransitionDirections { get; protected set; }

        /// <inheritdoc />
        public int MaxEdgesAllowed { get; protected set; }

        /// <summary>
        /// Gets the first edge direction.
        /// </summary>
        /// <value>The first edge direction.</value>
        public EdgeTransitionDirections FirstEdgeDirection { get; protected set; }

        /// <summary>
        /// Gets the type of the edge pitch.
        /// </summary>
        /// <value>The type of the edge pitch.</value>
        public EdgePitchType EdgePitchType { get; protected set; }

        /// <summary>
        /// Gets the minimum count.
        /// </summary>
        /// <value>The minimum count.</value>
        public int MinCount { get; protected set; }

        /// <summary>
        /// Gets the maximum count.
        /// </summary>
        /// <value>The maximum count.</value>
        public int MaxCount { get; protected set; }

        /// <summary>
        /// Gets the minimum pitch.
        /// </summary>
        /// <value>The minimum pitch.</value>
        public double MinPitch { get; protected set; }

        /// <summary>
        /// Gets the maximum pitch.
        /// </summary>
        /// <value>The maximum pitch.</value>
        public double MaxPitch { get; protected set; }

        /// <inheritdoc />
        public bool DrawEdges { get; protected set; }

        /// <inheritdoc />
        public int LineThickness { get; protected set; }

        /// <inheritdoc />
        public Color EdgeColor => Color.FromArgb(200, 0, 0);

        /// <summary>
        /// Gets the color of the arrow.
        /// </summary>
        /// <value>The color of the arrow.</value>
        public Color ArrowColor => Color.FromArgb(0, 200, 0);

        /// <inheritdoc />
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgePitchParameters" /> class.
        /// </summary>
        public EdgePitchParameters()
        {
            // The parameterless constructor gives every stored setting the same default constant
            // that ParameterCatalogStatic passes for it, so a fresh instance and the catalog
            // describe the same starting configuration. Scan direction starts at LeftToRight,
            // which is catalog position 0 under the name "scanDirection".
            this.ScanDirection       = OrientationDefaultValue;
            // Filter width defaults to 5. That is the default of the "windowSize" entry at
            // position 1, whose catalog entry also lists 0 and 100.
            this.FilterWidth         = FilterWidthDefaultValue;
            // Edge sensitivity defaults to 30. Its "sensitivity" entry at position 2 is declared
            // as DataType.Double with 1 and 100 listed beside the default.
            this.EdgeSensitivity     = EdgeSensitivityDefaultValue;
            // The lower edge intensity default of 5 is published under the catalog name
            // "minEdgeValue" at position 3, with 1 and 255 listed beside it.
            this.LowerEdgeIntensity  = LowerEdgeIntensityDefaultValue;
            // Transition directions default to Both, the "edgeDirection" entry at position 4.
            // FirstEdgeDirection uses the same enum and the same default but is stored separately.
            this.TransitionDirections = TransitionDirectionsDefaultValue;
            // MaxEdgesAllowed takes MaxEdgeCountDefaultValue, which is 100. In this class the
            // "MaxEdgeCount" constants and the "maxEdgeCount" catalog entry at position 5 all
            // belong to MaxEdgesAllowed, and no other property uses that spelling.
            this.MaxEdgesAllowed     = MaxEdgeCountDefaultValue;
            // The first edge direction also starts at Both, at position 6 "firstEdgeDirection". It
            // is an independent field, so assigning TransitionDirections never changes it.
            this.FirstEdgeDirection  = FirstEdgeDirectionDefaultValue;
            // Pitch type defaults to Gap, position 7. This setting and the ones after it down to
            // MaxPitch exist only in this class; positions 0 to 5 mirror the shared edge-detection
            // settings.
            this.EdgePitchType       = EdgePitchTypeDefaultValue;
            // MinCount and MaxCount both default to 0, and their catalog entries "MinCount" and
            // "MaxCount" list 0 and 50000. A fresh instance therefore starts with both count
            // limits at zero.
            this.MinCount            = MinCountDefaultValue;
            // This default is the same 0 as MinCount, at position 9 rather than 8; the two are
            // stored and loaded separately.
            this.MaxCount            = MaxCountDefaultValue;
            // MinPitchDefaultValue is an int constant (0) assigned to a double property, so the
            // implicit conversion stores 0.0. The "minPitch" entry is declared Double with 0 and
            // 2000 beside it.
            this.MinPitch            = MinPitchDefaultValue;
            // Same conversion for the maximum pitch: int 0 becomes 0.0. Both pitch limits start
            // equal, as both count limits do.
            this.MaxPitch            = MaxPitchDefaultValue;
            // Edges are not drawn by default. The drawing settings sit last in the catalog, at
            // positions 12 and 13.
            this.DrawEdges           = DrawEdgesDefaultValue;
            // Line thickness starts at 1. Its catalog entry lists 1 and 5 with ParityType.Odd, and
            // 1 is odd, so the default matches that entry.
            this.LineThickness       = LineThicknessDefaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgePitchParameters" /> class.
        /// </summary>
        /// <param name="scanDirection">The scan direction.</param>
        /// <param name="filterWidth">Width of the filter.</param>
        /// <param name="edgeSensitivity">The edge sensitivity.</param>
        /// <param name="lowerEdgeIntensity">The lower edge intensity.</param>
        /// <param name="globalDirection">The global direction.</param>
        /// <param name="maxEdgeCount">The maximum edge count.</param>
        /// <param name="firstEdgeDirection">The first edge direction.</param>
        /// <param name="pitchType">Type of the pitch.</param>
        /// <param name="minCount">The minimum count.</param>
        /// <param name="maxCount">The maximum count.</param>
        /// <param name="minPitch">The minimum pitch.</param>
        /// <param name="maxPitch">The maximum pitch.</param>
        /// <param name="drawEdges">if set to <c>true</c> [draw edges].</param>
        /// <param name="lineThickness">The line thickness.</param>
        public EdgePitchParameters(
            EdgeScanDirection        scanDirection,
            int                      filterWidth,
            double                   edgeSensitivity,
            double                   lowerEdgeIntensity,
            EdgeTransitionDirections globalDirection,
            int                      maxEdgeCount,
            EdgeTransitionDirections firstEdgeDirection,
            EdgePitchType            pitchType,
            int                      minCount,
            int                      maxCount,
            double                   minPitch,
            double                   maxPitch,
            bool                     drawEdges     = false,
            int                      lineThickness = 1)
        {
            // Each argument is stored as given, in the same order as the parameterless
            // constructor. This constructor does no conversion or range handling of its own.
            this.ScanDirection        = scanDirection;
            // filterWidth becomes FilterWidth, the value published in the catalog as "windowSize".
            this.FilterWidth          = filterWidth;
            // edgeSensitivity is a double, like its catalog entry at position 2.
            this.EdgeSensitivity      = edgeSensitivity;
            // lowerEdgeIntensity is what the catalog and LoadParameters call "minEdgeValue".
            this.LowerEdgeIntensity   = lowerEdgeIntensity;
            // The argument is named globalDirection, but it fills TransitionDirections, the
            // "edgeDirection" setting at position 4. Keep this mapping in mind when reordering
            // arguments.
            this.TransitionDirections = globalDirection;
            // maxEdgeCount fills MaxEdgesAllowed, matching the "maxEdgeCount" catalog entry at
            // position 5.
            this.MaxEdgesAllowed      = maxEdgeCount;
            // firstEdgeDirection is stored apart from globalDirection, so the two may hold
            // different EdgeTransitionDirections values.
            this.FirstEdgeDirection   = firstEdgeDirection;
            // pitchType fills EdgePitchType, which has the same name as its enum type. Inside this
            // class, unqualified EdgePitchType refers to the property.
            this.EdgePitchType        = pitchType;
            // minCount and maxCount are separate arguments stored into separate properties; this
            // constructor does not relate one to the other.
            this.MinCount             = minCount;
            // maxCount ends up at position 9 when the settings are described through the catalog.
            this.MaxCount             = maxCount;
            // minPitch and maxPitch arrive as doubles, so fractional limits such as 12.5 are kept
            // exactly as passed.
            this.MinPitch             = minPitch;
            // maxPitch pairs with minPitch at positions 10 and 11.
            this.MaxPitch             = maxPitch;
            // drawEdges is optional and defaults to false, the same value as
            // DrawEdgesDefaultValue.
            this.DrawEdges            = drawEdges;
            // lineThickness is optional and defaults to 1, matching LineThicknessDefaultValue. A
            // caller who omits both optional arguments gets the same drawing setup as the
            // parameterless constructor.
            this.LineThickness        = lineThickness;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgePitchParameters" /> class.
        /// </summary>
        /// <param name="basedOn">The based on.</param>
        /// <exception cref="System.ArgumentNullException">basedOn</exception>
        public EdgePitchParameters(EdgePitchParameters basedOn)
        {
            // The null check runs before any property of basedOn is read. A null source therefore
            // fails with ArgumentNullException naming basedOn, not with a NullReferenceException
            // on the first copy.
            if (basedOn == null)
            {
                // nameof keeps the reported parameter name in step with the actual parameter if it
                // is ever renamed.
                throw new ArgumentNullException(nameof(basedOn));
            }

            // Only the fourteen stored settings are copied. EdgeColor and ArrowColor are
            // recomputed on every read, and ParameterCatalog returns the shared static list, so
            // neither needs copying. Every copied value is an enum, int, double or bool, so the
            // new instance shares no mutable state with basedOn. State declared in
            // VisionProcessParameters is whatever its parameterless constructor sets, because this
            // constructor calls no other base constructor.
            this.ScanDirection        = basedOn.ScanDirection;
            // basedOn's getters are public, and this instance's protected setters are reachable
            // because the constructor belongs to the same class.
            this.FilterWidth          = basedOn.FilterWidth;
            this.EdgeSensitivity      = basedOn.EdgeSensitivity;
            this.LowerEdgeIntensity   = basedOn.LowerEdgeIntensity;
            // TransitionDirections and FirstEdgeDirection are copied separately, so each keeps its
            // own value in the copy.
            this.TransitionDirections = basedOn.TransitionDirections;
            // MaxEdgesAllowed is copied like the other settings even though its constant and
            // catalog name use the maxEdgeCount spelling.
            this.MaxEdgesAllowed      = basedOn.MaxEdgesAllowed;
            this.FirstEdgeDirection   = basedOn.FirstEdgeDirection;
            // The pitch type is copied, so a clone measures the same kind of pitch as its source.
            this.EdgePitchType        = basedOn.EdgePitchType;
            // Both count limits are copied as they stand, with no adjustment.
            this.MinCount             = basedOn.MinCount;
            this.MaxCount             = basedOn.MaxCount;
            // Pitch limits are doubles, so the copy keeps fractional values bit for bit.
            this.MinPitch             = basedOn.MinPitch;
            this.MaxPitch             = basedOn.MaxPitch;
            // The drawing settings are copied too, so a clone draws edges exactly when its source
            // does.
            this.DrawEdges            = basedOn.DrawEdges;
            this.LineThickness        = basedOn.LineThickness;
        }

        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            // Values are read by fixed index, not by name. Entry i must hold the value of the
            // catalog entry whose position is i, so the list has to follow ParameterCatalogStatic
            // order and have at least 14 entries, since index 13 is read last. Each entry's Value
            // is converted with Parse to the property's own type. If one conversion throws,
            // loading stops there and the properties assigned before it keep their new values.
            this.ScanDirection        = paramList[OrientationPosition].Value.Parse<EdgeScanDirection>();
            // The catalog declares "windowSize" as DataType.UInt32, but the value is parsed into
            // an int to match the FilterWidth property.
            this.FilterWidth          = paramList[FilterWidthPosition].Value.Parse<int>();
            // "sensitivity" at index 2 is parsed as a double.
            this.EdgeSensitivity      = paramList[EdgeSensitivityPosition].Value.Parse<double>();
            // Index 3 holds the "minEdgeValue" entry, which becomes LowerEdgeIntensity.
            this.LowerEdgeIntensity   = paramList[LowerEdgeIntensityPosition].Value.Parse<double>();
            // Index 4 holds "edgeDirection" and is parsed into the EdgeTransitionDirections enum.
            this.TransitionDirections = paramList[TransitionDirectionsPosition].Value.Parse<EdgeTransitionDirections>();
            // Index 5 holds the "maxEdgeCount" entry; it is parsed as int into MaxEdgesAllowed.
            this.MaxEdgesAllowed      = paramList[MaxEdgeCountPosition].Value.Parse<int>();
            // Index 6 uses the same enum type as index 4 but fills FirstEdgeDirection.
            this.FirstEdgeDirection   = paramList[FirstEdgeDirectionPosition].Value.Parse<EdgeTransitionDirections>();
            // Index 7 is parsed into the EdgePitchType enum, the kind of pitch measured.
            this.EdgePitchType        = paramList[EdgePitchTypePosition].Value.Parse<EdgePitchType>();
            // Indexes 8 and 9 are the "MinCount" and "MaxCount" entries. Both are declared UInt32
            // in the catalog and parsed as int here.
            this.MinCount             = paramList[MinCountPosition].Value.Parse<int>();
            // MaxCount is read right after MinCount. The two are loaded independently and not
            // compared.
            this.MaxCount             = paramList[MaxCountPosition].Value.Parse<int>();
            // Indexes 10 and 11 are the pitch limits, parsed as doubles to match their Double
            // catalog type.
            this.MinPitch             = paramList[MinPitchPosition].Value.Parse<double>();
            this.MaxPitch             = paramList[MaxPitchPosition].Value.Parse<double>();
            // Index 12 is the "drawEdges" entry, parsed as a bool.
            this.DrawEdges            = paramList[DrawEdgesPosition].Value.Parse<bool>();
            // Index 13 is the last index read, which sets the minimum list length of 14.
            this.LineThickness        = paramList[LineThicknessPosition].Value.Parse<int>();
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Clone goes through the copy constructor, so the result holds the same fourteen
            // settings and later changes to either instance don't affect the other. The return
            // type is object, so callers must cast it to EdgePitchParameters.
            return new EdgePitchParameters(this);
        }

        #endregion
    }
}
