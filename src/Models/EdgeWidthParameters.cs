using GALMEZA.CommonModels;
using GALMEZA.CommonModels.DataValidation;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Edge Width Tool parameter set
    /// </summary>
public class EdgeWidthParameters : VisionProcessParameters, IProjectedEdgeDetectionParameters
{
    /// <summary>
    /// Default orientation value
    /// </summary>
    public const EdgeScanDirection OrientationDefaultValue = EdgeScanDirection.LeftToRight;
    /// <summary>
    /// Default Filter Size value
    /// </summary>
    public const int FilterWidthDefaultValue = 5;
    /// <summary>
    /// Default Edge Sensitivity value
    /// </summary>
    public const double EdgeSensitivityDefaultValue = 30.0;
    /// <summary>
    /// Default Lower Edge Intensity value
    /// </summary>
    public const double LowerEdgeIntensityDefaultValue = 5.0;
    /// <summary>
    /// Default Direction value
    /// </summary>
    public const EdgeTransitionDirections DirectionDefaultValue = EdgeTransitionDirections.Both;
    /// <summary>
    /// The default maximum number of edges to detect and store
    /// </summary>
    public const int MaxEdgesAllowedDefaultValue = 100;
    /// <summary>
    /// The default edge width selection mode
    /// </summary>
    public const EdgeWidthSelectionMode EdgeSelectionModeDefaultValue = EdgeWidthSelectionMode.OuterGap;
    /// <summary>
    /// The default start index
    /// </summary>
    public const int StartIndexDefaultValue = 0;
    /// <summary>
    /// The default finish index
    /// </summary>
    public const int FinishIndexDefaultValue = 1;
    /// <summary>
    /// The default minimum edge width
    /// </summary>
    public const double MinWidthDefaultValue = 0;
    /// <summary>
    /// The default maximum edge width
    /// </summary>
    public const double MaxWidthDefaultValue = 100;
    /// <summary>
    /// The default value for drawing edges
    /// </summary>
    public const bool DrawEdgesDefaultValue = false;
    /// <summary>
    /// The default line thickness to use when drawing
    /// </summary>
    public const int LineThicknessDefaultValue = 1;
    /// <summary>
    /// Position of Orientation value in the parameter list
    /// </summary>
    public const int OrientationPosition = 0;
    /// <summary>
    /// Position of Filter Size value in the parameter list
    /// </summary>
    public const int FilterWidthPosition = 1;
    /// <summary>
    /// Position of Edge Sensitivity value in the parameter list
    /// </summary>
    public const int EdgeSensitivityPosition = 2;
    /// <summary>
    /// Position of Lower Edge Intensity value in the parameter list
    /// </summary>
    public const int LowerEdgeIntensityPosition = 3;
    /// <summary>
    /// Position of Edge Direction Values in the parameter list
    /// </summary>
    public const int DirectionPosition = 4;
    /// <summary>
    /// The position of the Maximum edge count value in the parameter list
    /// </summary>
    public const int MaxEdgesAllowedPosition = 5;
    /// <summary>
    /// The position of the edge selection mode in the parameter list
    /// </summary>
    public const int SelectionModePosition = 6;
    /// <summary>
    /// The position of the start index in the parameter selection
    /// </summary>
    public const int StartIndexPosition = 7;
    /// <summary>
    /// The position of the finish index in the parameter selection
    /// </summary>
    public const int FinishIndexPosition = 8;
    /// <summary>
    /// The position of the minimum width in the parameter selection
    /// </summary>
    public const int MinWidthPosition = 9;
    /// <summary>
    /// The position of the maximum width in the parameter selection
    /// </summary>
    public const int MaxWidthPosition = 10;
    /// <summary>
    /// Position for the Draw Edge Boolean
    /// </summary>
    public const int DrawEdgesPosition = 11;
    /// <summary>
    /// Position of the Line Thickness value in the parameter list
    /// </summary>
    public const int LineThicknessPosition = 12;
    /// <summary>
    /// The direction in which to scan the image
    /// </summary>
    public EdgeScanDirection ScanDirection { get; protected set; }
    /// <summary>
    /// The width of the filter to apply
    /// </summary>
    public int FilterWidth { get; protected set; }
    /// <summary>
    /// The edge threshold
    /// </summary>
    public double EdgeSensitivity { get; protected set; }
    /// <summary>
    /// The lower intensity of the edge
    /// </summary>
    public double LowerEdgeIntensity { get; protected set; }
    /// <summary>
    /// The edge direction to look for when detecting an edge
    /// </summary>
    public EdgeTransitionDirections TransitionDirections { get; protected set; }
    /// <summary>
    /// The maximum number of edges to detect and store
    /// </summary>
    public int MaxEdgesAllowed { get; protected set; }
    /// <summary>
    /// The edge width selection mode
    /// </summary>
    public EdgeWidthSelectionMode SelectionMode { get; protected set; }
    /// <summary>
    /// The start index to use when calculating width
    /// </summary>
    public int StartIndex { get; protected set; }
    /// <summary>
    /// The finish index to use when calculating width
    /// </summary>
    public int FinishIndex { get; protected set; }
    /// <summary>
    /// The minimum edge width
    /// </summary>
    public double MinWidth { get; protected set; }
    /// <summary>
    /// The maximum edge width
    /// </summary>
    public double MaxWidth { get; protected set; }
    /// <summary>
    /// Whether to draw results or not
    /// </summary>
    public bool DrawEdges { get; protected set; }
    /// <summary>
    /// The line thickness to use when drawing results
    /// </summary>
    public int LineThickness { get; protected set; }
    /// <summary>
    /// Get the color to use when drawing edges
    /// </summary>
    public Color EdgeColor => Color.FromArgb(200, 0, 0);
    /// <summary>
    /// Get the color to use when drawing the width arrow
    /// </summary>
    public Color ArrowColor => Color.FromArgb(0, 200, 0);
    /// <summary>
    /// The parameter catalog
    /// </summary>
    /// <remarks>
    /// There is no Node Based Equivalent, member collection property created so Vision Tool Can use the catalog to build the configuration view
    /// </remarks>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        new ParameterBase("scanDirection", DataType.Enum,OrientationDefaultValue,
            position: OrientationPosition, enumType: typeof(EdgeScanDirection)),
        new ParameterBase("windowSize", DataType.Int32, FilterWidthDefaultValue, minValue: 0,
            maxValue: 100, position: FilterWidthPosition),
        new ParameterBase("sensitivity", DataType.Double, EdgeSensitivityDefaultValue, minValue: 1,
            maxValue: 100, position: EdgeSensitivityPosition),
        new ParameterBase("minEdgeValue", DataType.Double, LowerEdgeIntensityDefaultValue,
            minValue: 1, maxValue: 255, position: LowerEdgeIntensityPosition),
        new ParameterBase("edgeDirection", DataType.Enum,DirectionDefaultValue,
            position: DirectionPosition, enumType: typeof(EdgeTransitionDirections)),
        new ParameterBase("maxEdgeCount", DataType.Int32  , MaxEdgesAllowedDefaultValue, 2, 50000,
            position: MaxEdgesAllowedPosition),
        new ParameterBase("edgeSelectionMode", DataType.Enum  , EdgeSelectionModeDefaultValue,
            position: SelectionModePosition, enumType: typeof(EdgeWidthSelectionMode)),
        new ParameterBase("startIndex", DataType.Int32  , StartIndexDefaultValue, 0, 1000,
            position: StartIndexPosition),
        new ParameterBase("finishIndex", DataType.Int32  , FinishIndexDefaultValue, 0, 1000,
            position: FinishIndexPosition),
        new ParameterBase("minWidth", DataType.Double, MinWidthDefaultValue, minValue: 0, maxValue: 50000,
            position: MinWidthPosition, specialCategory:IntervalEndPoint.MIN),
        new ParameterBase("maxWidth", DataType.Double, MaxWidthDefaultValue,minValue:0,maxValue:50000, position:MaxWidthPosition,specialCategory:IntervalEndPoint.MAX),
        new ParameterBase("drawEdges", DataType.Boolean, DrawEdgesDefaultValue, position: DrawEdgesPosition),
        new ParameterBase("lineThickness", DataType.Int32, LineThicknessDefaultValue, minValue:1,
            maxValue: 5, parityType:ParityType.Odd, position:LineThicknessPosition)
    };

    /// <summary>
    /// Get this tool's parameter catalog
    /// </summary>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// Default edge width parameter set
    /// </summary>
    public EdgeWidthParameters()
    {
        // The defaults match the catalog defaults. MaxEdgesAllowed is 100, inside 2 to 50000. The
        // start and finish indexes are 0 and 1, which refer to the first two detected edges. The
        // width interval is 0 to 100.
        ScanDirection = OrientationDefaultValue;
        FilterWidth = FilterWidthDefaultValue;
        EdgeSensitivity = EdgeSensitivityDefaultValue;
        LowerEdgeIntensity = LowerEdgeIntensityDefaultValue;
        TransitionDirections = DirectionDefaultValue;
        // MaxEdgesAllowed is variable here, unlike the edge position tool, which always reports 1.
        // The catalog lower bound of 2 leaves room for at least the two edges a width needs.
        MaxEdgesAllowed = MaxEdgesAllowedDefaultValue;
        SelectionMode = EdgeSelectionModeDefaultValue;
        // StartIndex 0 and FinishIndex 1 are both below the catalog minimum of 2 for
        // MaxEdgesAllowed. As a result, the default indexes are always within the allowed edge
        // count.
        StartIndex = StartIndexDefaultValue;
        FinishIndex = FinishIndexDefaultValue;
        MinWidth = MinWidthDefaultValue;
        MaxWidth = MaxWidthDefaultValue;
        DrawEdges = DrawEdgesDefaultValue;
        LineThickness = LineThicknessDefaultValue;
    }

    /// <summary>
    /// Create an edge width parameter set with the specified values
    /// </summary>
    /// <param name="scanDirection">The direction in which to scan the image</param>
    /// <param name="filterWidth">The width of the filter to apply</param>
    /// <param name="edgeSensitivity">The edge threshold</param>
    /// <param name="lowerEdgeIntensity">The lower intensity of the edge</param>
    /// <param name="directions">The edge direction to look for when detecting an edge</param>
    /// <param name="maxEdgesAllowed">The maximum number of edges to detect and store</param>
    /// <param name="mode">The edge width selection mode</param>
    /// <param name="startIndex">The start index to use when calculating width</param>
    /// <param name="finishIndex">The finish index to use when calculating width</param>
    /// <param name="minWidth">The minimum edge width</param>
    /// <param name="maxWidth">The maximum edge width</param>
    /// <param name="drawEdges">Whether to draw the edge results or not</param>
    /// <param name="lineThickness">The line thickness to use when drawing</param>
    public EdgeWidthParameters(EdgeScanDirection scanDirection, int filterWidth,
        double edgeSensitivity, double lowerEdgeIntensity, EdgeTransitionDirections directions,
        int maxEdgesAllowed, EdgeWidthSelectionMode mode, int startIndex, int finishIndex,
        double minWidth,double maxWidth,bool drawEdges=false, int lineThickness=1)
    {
        // The values are taken as given. No check ties StartIndex or FinishIndex to
        // MaxEdgesAllowed, and none orders MinWidth before MaxWidth.
        ScanDirection = scanDirection;
        FilterWidth = filterWidth;
        EdgeSensitivity = edgeSensitivity;
        LowerEdgeIntensity = lowerEdgeIntensity;
        TransitionDirections = directions;
        MaxEdgesAllowed = maxEdgesAllowed;
        SelectionMode = mode;
        StartIndex = startIndex;
        FinishIndex = finishIndex;
        MinWidth = minWidth;
        MaxWidth = maxWidth;
        // The optional drawEdges and lineThickness arguments default to false and 1. These equal
        // DrawEdgesDefaultValue and LineThicknessDefaultValue, so callers may leave them out.
        DrawEdges = drawEdges;
        LineThickness = lineThickness;
    }

    /// <summary>
    /// Make a copy of another set of edge width parameters
    /// </summary>
    /// <param name="basedOn">The edge width parameter set to make a copy of</param>
    /// <exception cref="ArgumentNullException">If <paramref name="basedOn"/> is null</exception>
    public EdgeWidthParameters(EdgeWidthParameters basedOn)
    {
        // The null check comes before any member access, so a null source throws
        // ArgumentNullException rather than failing partway through the copy.
        if (basedOn == null) throw new ArgumentNullException(nameof(basedOn));

        // Every member is a value type, so this copy is complete and independent of basedOn. New
        // properties must be added here for Clone to keep them.
        ScanDirection = basedOn.ScanDirection;
        FilterWidth = basedOn.FilterWidth;
        EdgeSensitivity = basedOn.EdgeSensitivity;
        LowerEdgeIntensity = basedOn.LowerEdgeIntensity;
        TransitionDirections = basedOn.TransitionDirections;
        MaxEdgesAllowed = basedOn.MaxEdgesAllowed;
        SelectionMode = basedOn.SelectionMode;
        StartIndex = basedOn.StartIndex;
        FinishIndex = basedOn.FinishIndex;
        MinWidth = basedOn.MinWidth;
        MaxWidth = basedOn.MaxWidth;
        DrawEdges = basedOn.DrawEdges;
        LineThickness = basedOn.LineThickness;
    }

    /// <summary>
    /// Load in the parameters Edge Tool from Configuration DB
    /// </summary>
    /// <param name="paramList">List of values from the configuration database</param>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        // The stored list is read by fixed positions 0 to 12. It needs at least thirteen entries
        // in catalog order. Positions 0 to 4 share their meaning with the edge position tool.
        ScanDirection = paramList[OrientationPosition].Value.Parse<EdgeScanDirection>();
        FilterWidth = paramList[FilterWidthPosition].Value.Parse<int>();
        EdgeSensitivity = paramList[EdgeSensitivityPosition].Value.Parse<double>();
        LowerEdgeIntensity = paramList[LowerEdgeIntensityPosition].Value.Parse<double>();
        TransitionDirections = paramList[DirectionPosition].Value.Parse<EdgeTransitionDirections>();
        // A stored MaxEdgesAllowed outside 2 to 50000 is still accepted here. Range limits come
        // only from the catalog.
        MaxEdgesAllowed = paramList[MaxEdgesAllowedPosition].Value.Parse<int>();
        SelectionMode = paramList[SelectionModePosition].Value.Parse<EdgeWidthSelectionMode>();
        StartIndex = paramList[StartIndexPosition].Value.Parse<int>();
        FinishIndex = paramList[FinishIndexPosition].Value.Parse<int>();
        MinWidth = paramList[MinWidthPosition].Value.Parse<double>();
        MaxWidth = paramList[MaxWidthPosition].Value.Parse<double>();
        DrawEdges = paramList[DrawEdgesPosition].Value.Parse<bool>();
        LineThickness = paramList[LineThicknessPosition].Value.Parse<int>();
    }

    /// <summary>
    /// Clone this VisionProcessParameter set
    /// </summary>
    /// <returns>A copy of this tool's parameter set</returns>
    public override object Clone() => new EdgeWidthParameters(this);
}
}
