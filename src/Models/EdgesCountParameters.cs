/*
 * Holds the ten settings used to count edges along a scan. Positions 0 to 5 are the same detection
 * settings, with the same catalog names and defaults, as in the edge-pitch parameters: scan
 * direction, filter width, sensitivity, minimum edge value, transition direction and maximum edges
 * allowed. They are followed by a minimum and maximum edge count, and then by the drawing options.
 * As in the pitch parameters, each setting has a default constant and a position constant matching
 * its place in ParameterCatalogStatic, and values come from defaults, explicit arguments, a copied
 * instance or a positional list in LoadParameters. Unlike the pitch class, the detection and count
 * properties have public setters, while DrawEdges and LineThickness can only be set from inside
 * the class or a subclass.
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
    /// Class EdgesCountParameters.
    /// Implements the <see cref="VisionProcessParameters" />
    /// Implements the <see cref="IProjectedEdgeDetectionParameters" />
    /// </summary>
    /// <seealso cref="VisionProcessParameters" />
    /// <seealso cref="IProjectedEdgeDetectionParameters" />
    public class EdgesCountParameters : VisionProcessParameters, IProjectedEdgeDetectionParameters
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
        /// The direction default value
        /// </summary>
        public const EdgeTransitionDirections DirectionDefaultValue = EdgeTransitionDirections.Both;

        /// <summary>
        /// The maximum edges allowed default value
        /// </summary>
        public const int MaxEdgesAllowedDefaultValue = 100;

        /// <summary>
        /// The minimum edge count default value
        /// </summary>
        public const int MinEdgeCountDefaultValue = 1;

        /// <summary>
        /// The maximum edge count default value
        /// </summary>
        public const int MaxEdgeCountDefaultValue = 1;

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
        /// The direction position
        /// </summary>
        public const int DirectionPosition = 4;

        /// <summary>
        /// The maximum edges allowed position
        /// </summary>
        public const int MaxEdgesAllowedPosition = 5;

        /// <summary>
        /// The minimum edge count position
        /// </summary>
        public const int MinEdgeCountPosition = 6;

        /// <summary>
        /// The maximum edge count position
        /// </summary>
        public const int MaxEdgeCountPosition = 7;

        /// <summary>
        /// The draw edges position
        /// </summary>
        public const int DrawEdgesPosition = 8;

        /// <summary>
        /// The line thickness position
        /// </summary>
        public const int LineThicknessPosition = 9;

        /// <summary>
        /// The parameter catalog.
        /// </summary>
        public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
                                                                                               {
                                                                                                   new ParameterBase(
                                                                                                       "scanDirection",
                                                                                                       DataType.Enum,
                                                                                                       OrientationDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       typeof(EdgeScanDirection),
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       OrientationPosition),
                                                                                                   new ParameterBase(
                                                                                                       "windowSize",
                                                                                                       DataType.UInt32,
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
                                                                                                       DataType.Double,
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
                                                                                                       DataType.Double,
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
                                                                                                       DataType.Enum,
                                                                                                       DirectionDefaultValue,
                                                                                                       null,
                                                                                                       null,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       typeof(EdgeTransitionDirections),
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       DirectionPosition),
                                                                                                   new ParameterBase(
                                                                                                       "maxEdgeCount",
                                                                                                       DataType.UInt32,
                                                                                                       MaxEdgesAllowedDefaultValue,
                                                                                                       2,
                                                                                                       50000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       false,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MaxEdgesAllowedPosition),
                                                                                                   new ParameterBase(
                                                                                                       "minEdgesCountRange",
                                                                                                       DataType.UInt32,
                                                                                                       MinEdgeCountDefaultValue,
                                                                                                       0,
                                                                                                       50000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       true,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MinEdgeCountPosition),
                                                                                                   new ParameterBase(
                                                                                                       "maxEdgesCountRange",
                                                                                                       DataType.UInt32,
                                                                                                       MaxEdgeCountDefaultValue,
                                                                                                       0,
                                                                                                       50000,
                                                                                                       ParityType.None,
                                                                                                       true,
                                                                                                       null,
                                                                                                       true,
                                                                                                       false,
                                                                                                       null,
                                                                                                       MaxEdgeCountPosition),
                                                                                                   new ParameterBase(
                                                                                                       "drawEdges",
                                                                                                       DataType.Boolean,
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
                                                                                                       DataType.UInt32,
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
        public EdgeScanDirection ScanDirection { get; set; }

        /// <inheritdoc />
        public int FilterWidth { get; set; }

        /// <inheritdoc />
        public double EdgeSensitivity { get; set; }

        /// <inheritdoc />
        public double LowerEdgeIntensity { get; set; }

        /// <inheritdoc />
        public EdgeTransitionDirections TransitionDirections { get; set; }

        /// <inheritdoc />
        public int MaxEdgesAllowed { get; set; }

        /// <inheritdoc />
        public int MinEdgesCount { get; set; }

        /// <inheritdoc />
        public int MaxEdgesCount { get; set; }

        /// <inheritdoc />
        public bool DrawEdges { get; protected set; }

        /// <inheritdoc />
        public int LineThickness { get; protected set; }

        /// <inheritdoc />
        public Color EdgeColor => Color.FromArgb(200, 0, 0);

        /// <inheritdoc />
        public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgesCountParameters" /> class.
        /// </summary>
        public EdgesCountParameters()
        {
            // The parameterless constructor uses each setting's default constant, the same values
            // ParameterCatalogStatic passes, starting with LeftToRight for position 0
            // "scanDirection".
            this.ScanDirection        = OrientationDefaultValue;
            // Filter width starts at 5, the "windowSize" default, with 0 and 100 listed in its
            // catalog entry.
            this.FilterWidth          = FilterWidthDefaultValue;
            // Sensitivity starts at 30, and its Double catalog entry lists 1 and 100.
            this.EdgeSensitivity      = EdgeSensitivityDefaultValue;
            // The minimum edge value starts at 5, with 1 and 255 listed in the "minEdgeValue"
            // entry.
            this.LowerEdgeIntensity   = LowerEdgeIntensityDefaultValue;
            // DirectionDefaultValue (Both) is this class's name for the setting the catalog calls
            // "edgeDirection", at position 4.
            this.TransitionDirections = DirectionDefaultValue;
            // MaxEdgesAllowed starts at 100. Its catalog entry is named "maxEdgeCount" and lists 2
            // and 50000, not the 1 and 50000 of the pitch class. Despite the name, this catalog
            // entry is unrelated to MaxEdgeCountDefaultValue and MaxEdgeCountPosition in this
            // class.
            this.MaxEdgesAllowed      = MaxEdgesAllowedDefaultValue;
            // The drawing settings are assigned before the count limits here, although they come
            // after them in the catalog. These are plain property assignments, so the order has no
            // effect.
            this.DrawEdges            = DrawEdgesDefaultValue;
            // Line thickness starts at 1, which satisfies the 1, 5 and ParityType.Odd listed in
            // its catalog entry.
            this.LineThickness        = LineThicknessDefaultValue;
            // MinEdgesCount starts at 1 and maps to the catalog entry "minEdgesCountRange" at
            // position 6, which lists 0 and 50000.
            this.MinEdgesCount        = MinEdgeCountDefaultValue;
            // MaxEdgesCount also starts at 1, through MaxEdgeCountDefaultValue and
            // "maxEdgesCountRange" at position 7. With both defaults at 1, a fresh instance
            // describes a count of exactly one edge.
            this.MaxEdgesCount        = MaxEdgeCountDefaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgesCountParameters" /> class.
        /// </summary>
        /// <param name="scanDirection">The scan direction.</param>
        /// <param name="filterWidth">Width of the filter.</param>
        /// <param name="edgeSensitivity">The edge sensitivity.</param>
        /// <param name="lowerEdgeIntensity">The lower edge intensity.</param>
        /// <param name="directions">The edge directions.</param>
        /// <param name="maxEdgesAllowed">The maximum edges allowed.</param>
        /// <param name="minEdgesCount">The minimum edges count.</param>
        /// <param name="maxEdgesCount">The maximum number of edges to search for.</param>
        /// <param name="drawEdges">if set to <c>true</c> [draw edges].</param>
        /// <param name="lineThickness">The line thickness.</param>
        public EdgesCountParameters(
            EdgeScanDirection          scanDirection,
            int                        filterWidth,
            double                     edgeSensitivity,
            double                     lowerEdgeIntensity,
            EdgeTransitionDirections   directions,
            int                        maxEdgesAllowed,
            int                        minEdgesCount,
            int                        maxEdgesCount,
            bool                       drawEdges     = false,
            int                        lineThickness = 1)
        {
            // Each argument is stored as given, with no conversion here.
            this.ScanDirection        = scanDirection;
            this.FilterWidth          = filterWidth;
            this.EdgeSensitivity      = edgeSensitivity;
            this.LowerEdgeIntensity   = lowerEdgeIntensity;
            // The argument is named directions but fills TransitionDirections, the "edgeDirection"
            // setting.
            this.TransitionDirections = directions;
            // maxEdgesAllowed is stored apart from maxEdgesCount. The first fills the
            // "maxEdgeCount" catalog setting at position 5; the second is the upper count at
            // position 7.
            this.MaxEdgesAllowed      = maxEdgesAllowed;
            // minEdgesCount and maxEdgesCount are stored independently; this constructor does not
            // relate one to the other.
            this.MinEdgesCount        = minEdgesCount;
            this.MaxEdgesCount        = maxEdgesCount;
            // drawEdges defaults to false and lineThickness to 1, the same values as the default
            // constants. Omitting both gives the parameterless constructor's drawing setup.
            this.DrawEdges            = drawEdges;
            // This constructor is one of the paths that set LineThickness, since its setter is
            // protected.
            this.LineThickness        = lineThickness;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgesCountParameters" /> class.
        /// </summary>
        /// <param name="basedOn">The parameters to copy from.</param>
        /// <exception cref="System.ArgumentNullException">basedOn</exception>
        public EdgesCountParameters(EdgesCountParameters basedOn)
        {
            // The null check runs before any property of basedOn is read, so a null source fails
            // with ArgumentNullException naming basedOn.
            if (basedOn == null)
            {
                // nameof keeps the reported name in step with the parameter.
                throw new ArgumentNullException(nameof(basedOn));
            }

            // All ten stored settings are copied. EdgeColor is recomputed on each read, and
            // ParameterCatalog returns the shared static list. Every copied value is an enum, int,
            // double or bool, so the copy shares no mutable state with its source. Base-class
            // state is whatever VisionProcessParameters' parameterless constructor sets.
            this.ScanDirection        = basedOn.ScanDirection;
            this.FilterWidth          = basedOn.FilterWidth;
            this.EdgeSensitivity      = basedOn.EdgeSensitivity;
            this.LowerEdgeIntensity   = basedOn.LowerEdgeIntensity;
            // The transition direction is copied into the property that the catalog calls
            // "edgeDirection".
            this.TransitionDirections = basedOn.TransitionDirections;
            // MaxEdgesAllowed is copied separately from the count range two lines below.
            this.MaxEdgesAllowed      = basedOn.MaxEdgesAllowed;
            // Both count limits are copied as they are, so a clone accepts the same edge counts as
            // its source.
            this.MinEdgesCount        = basedOn.MinEdgesCount;
            this.MaxEdgesCount        = basedOn.MaxEdgesCount;
            // DrawEdges and LineThickness have protected setters, but the copy constructor can set
            // them because it is in the same class.
            this.DrawEdges            = basedOn.DrawEdges;
            this.LineThickness        = basedOn.LineThickness;
        }

        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override void LoadParameters(IList<ProcessParamValue> paramList)
        {
            // The null check gives an ArgumentNullException naming paramList before any index is
            // read, and before any property is touched.
            if (paramList == null)
            {
                // A null list therefore leaves every current setting unchanged.
                throw new ArgumentNullException(nameof(paramList));
            }

            // Values are read by fixed index in catalog order, so the list needs at least ten
            // entries, since index 9 is read last. Each Value is converted with Parse to the
            // property's type. If a conversion throws, the properties assigned before it keep
            // their new values.
            this.ScanDirection        = paramList[OrientationPosition].Value.Parse<EdgeScanDirection>();
            // "windowSize" is declared UInt32 in the catalog but parsed into an int for
            // FilterWidth.
            this.FilterWidth          = paramList[FilterWidthPosition].Value.Parse<int>();
            this.EdgeSensitivity      = paramList[EdgeSensitivityPosition].Value.Parse<double>();
            this.LowerEdgeIntensity   = paramList[LowerEdgeIntensityPosition].Value.Parse<double>();
            // DirectionPosition is 4, the "edgeDirection" entry, parsed into
            // EdgeTransitionDirections.
            this.TransitionDirections = paramList[DirectionPosition].Value.Parse<EdgeTransitionDirections>();
            // MaxEdgesAllowedPosition is 5, where the catalog entry named "maxEdgeCount" sits.
            // Don't confuse it with MaxEdgeCountPosition.
            this.MaxEdgesAllowed      = paramList[MaxEdgesAllowedPosition].Value.Parse<int>();
            // Index 6 is "minEdgesCountRange", parsed as int.
            this.MinEdgesCount        = paramList[MinEdgeCountPosition].Value.Parse<int>();
            // MaxEdgeCountPosition is 7, the "maxEdgesCountRange" entry, which fills MaxEdgesCount
            // and not MaxEdgesAllowed.
            this.MaxEdgesCount        = paramList[MaxEdgeCountPosition].Value.Parse<int>();
            // Index 8 holds the drawing flag, parsed as a bool.
            this.DrawEdges            = paramList[DrawEdgesPosition].Value.Parse<bool>();
            // Index 9 is the last index read and sets the minimum list length of ten.
            this.LineThickness        = paramList[LineThicknessPosition].Value.Parse<int>();
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Clone goes through the copy constructor, so the result holds the same ten settings
            // and is independent of this instance. Callers receive an object and must cast it to
            // EdgesCountParameters.
            return new EdgesCountParameters(this);
        }

        #endregion
    }
}
