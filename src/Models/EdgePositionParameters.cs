using GALMEZA.CommonModels;
using GALMEZA.CommonModels.DataValidation;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Class to store the Edge Position Tool parameters
    /// </summary>
public class EdgePositionParameters : VisionProcessParameters, IProjectedEdgeDetectionParameters
{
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
    /// Position of the Min position in the parameter list
    /// </summary>
    public const int MinPositionPosition = 5;
    /// <summary>
    /// Position of the Max position in the parameter list
    /// </summary>
    public const int MaxPositionPosition = 6;
    /// <summary>
    /// Position for the Draw Edge Boolean
    /// </summary>
    public const int DrawEdgesPosition = 7;
    /// <summary>
    /// Position of the Line Thickness value in the parameter list
    /// </summary>
    public const int LineThicknessPosition = 8;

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
    /// Default value on whether to Draw Edges or not
    /// </summary>
    public const bool DrawEdgesDefaultValue = false;
    /// <summary>
    /// Default Line Thickness value
    /// </summary>
    public const int LineThicknessDefaultValue = 1;
    /// <summary>
    /// Default Min Position value
    /// </summary>
    public const double MinPositionDefaultValue = 0.0;
    /// <summary>
    /// Default Max Position value
    /// </summary>
    public const double MaxPositionDefaultValue = 1.0;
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
    /// Whether to draw results or not
    /// </summary>
    public bool DrawEdges { get; protected set; }
    /// <summary>
    /// The line thickness to use when drawing results
    /// </summary>
    public int LineThickness { get; protected set; }
    /// <summary>
    /// The percent value along the line to look for the edge at
    /// </summary>
    public double MinPosition { get; protected set; }
    /// <summary>
    /// The percent value along the line to look for the edge at
    /// </summary>
    public double MaxPosition { get; protected set; }
    /// <summary>
    /// Gets the maximum number of edges that can be found
    /// </summary>
    public int MaxEdgesAllowed => 1;
    /// <summary>
    /// Get the color to use when drawing edges
    /// </summary>
    public Color EdgeColor => Color.FromArgb(200, 0, 0);
    /// <summary>
    /// The parameter catalog for the Edge Position Properties
    /// </summary>
    /// <remarks>
    /// There is no Node Based Equivalent, member collection property created so Vision Tool Can use the catalog to build the configuration view
    /// </remarks>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
            new ParameterBase("scanDirection",
                DataType.Enum,EdgeScanDirection.LeftToRight,position:OrientationPosition, enumType:typeof(EdgeScanDirection)),
            new ParameterBase("windowSize", DataType.Int32, FilterWidthDefaultValue, minValue:0,
                maxValue: 100,position:FilterWidthPosition),
            new ParameterBase("sensitivity", DataType.Double, EdgeSensitivityDefaultValue, minValue:1,
                maxValue: 100, position:EdgeSensitivityPosition),
            new ParameterBase("minEdgeValue", DataType.Double, LowerEdgeIntensityDefaultValue,
                minValue: 1, maxValue: 255,position:LowerEdgeIntensityPosition),
            new ParameterBase("edgeDirection", DataType.Enum,DirectionDefaultValue,position:DirectionPosition, enumType:typeof(EdgeTransitionDirections)),
            new ParameterBase("minPosition", DataType.Double, MinPositionDefaultValue, minValue:0, maxValue: 50000, position: MinPositionPosition, specialCategory:IntervalEndPoint.MIN),
            new ParameterBase("maxPosition", DataType.Double, MaxPositionDefaultValue, minValue:0, maxValue: 50000, position: MaxPositionPosition, specialCategory:IntervalEndPoint.MAX),
            new ParameterBase("drawEdges", DataType.Boolean, DrawEdgesDefaultValue, position: DrawEdgesPosition),
            new ParameterBase("lineThickness", DataType.Int32, LineThicknessDefaultValue, minValue:1,
                maxValue: 5, parityType:ParityType.Odd, position:LineThicknessPosition)
        };

    /// <summary>
    /// Gets the parameter catalog
    /// </summary>
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;

    /// <summary>
    /// Parameter Default Contructor
    /// </summary>
    /// <remarks>Sets all parameters to their default values</remarks>
    public EdgePositionParameters()
    {
        // Each property starts from its public default constant, so a new set matches the defaults
        // shown in ParameterCatalogStatic, apart from the scan direction entry, which uses its own
        // literal.
        ScanDirection = OrientationDefaultValue;
        FilterWidth = FilterWidthDefaultValue;
        EdgeSensitivity = EdgeSensitivityDefaultValue;
        LowerEdgeIntensity = LowerEdgeIntensityDefaultValue;
        TransitionDirections = DirectionDefaultValue;
        // The defaults give a window from 0 to 1, which is inside the catalog's allowed range of 0
        // to 50000. The catalog marks these two values as the MIN and MAX ends of one interval.
        MinPosition = MinPositionDefaultValue;
        MaxPosition = MaxPositionDefaultValue;
        DrawEdges = DrawEdgesDefaultValue;
        // The default thickness of 1 is odd and lies within 1 to 5. This satisfies the ODD parity
        // rule and the range the catalog sets for lineThickness.
        LineThickness = LineThicknessDefaultValue;
    }

    /// <summary>
    /// Creates a set of Edge Position Tool input parameters
    /// </summary>
    /// <param name="scanDirection">The direction in which to scan the image</param>
    /// <param name="filterWidth">The width of the filter to apply</param>
    /// <param name="edgeSensitivity">The edge threshold</param>
    /// <param name="lowerEdgeIntensity">The lower intensity of the edge</param>
    /// <param name="transitionDirections">The edge direction to look for when detecting an edge</param>
    /// <param name="minPosition">The min position to look for the edge</param>
    /// <param name="maxPosition">The position to look for the edge</param>
    /// <param name="drawEdges">Whether to draw the edge results or not</param>
    /// <param name="thickness">The line thickness to use when drawing</param>
    public EdgePositionParameters(EdgeScanDirection scanDirection, int filterWidth,
        double edgeSensitivity, double lowerEdgeIntensity, EdgeTransitionDirections transitionDirections,
        double minPosition, double maxPosition, bool drawEdges, int thickness)
    {
        // Values are stored as given, with no range or parity check. Only the catalog describes
        // the limits, and nothing here requires MinPosition to be less than or equal to
        // MaxPosition.
        ScanDirection = scanDirection;
        FilterWidth = filterWidth;
        EdgeSensitivity = edgeSensitivity;
        LowerEdgeIntensity = lowerEdgeIntensity;
        TransitionDirections = transitionDirections;
        MinPosition = minPosition;
        MaxPosition = maxPosition;
        DrawEdges = drawEdges;
        LineThickness = thickness;
    }

    /// <summary>
    /// Make a copy of another set of edge position parameters
    /// </summary>
    /// <param name="basedOn">The Edge position parameter set to make a copy of</param>
    public EdgePositionParameters(EdgePositionParameters basedOn)
    {
        // This is a field-by-field copy. Every member here is a value type, so the new set shares
        // no state with basedOn. A property added to this class must also be added here, or Clone
        // will drop it.
        ScanDirection = basedOn.ScanDirection;
        FilterWidth = basedOn.FilterWidth;
        EdgeSensitivity = basedOn.EdgeSensitivity;
        LowerEdgeIntensity = basedOn.LowerEdgeIntensity;
        TransitionDirections = basedOn.TransitionDirections;
        MinPosition = basedOn.MinPosition;
        MaxPosition = basedOn.MaxPosition;
        DrawEdges = basedOn.DrawEdges;
        LineThickness = basedOn.LineThickness;
    }

    /// <summary>
    /// Clone this VisionProcessParameter set
    /// </summary>
    /// <returns>A copy of this tool's parameter set</returns>
    public override object Clone() => new EdgePositionParameters(this);

    /// <summary>
    /// Load in the parameters Edge Tool from Configuration DB
    /// </summary>
    /// <param name="paramList">List of values from the configuration database</param>
    protected override void LoadParameters(IList<Vision.DB.ProcessParamValue> paramList)
    {
        // Each value is read by its fixed position constant, so the stored list must follow the
        // same order as the catalog positions 0 to 8. It must hold at least nine entries, or the
        // indexer throws. Reordering the constants changes how stored configurations are read.
        ScanDirection = paramList[OrientationPosition].Value.Parse<EdgeScanDirection>();
        FilterWidth = paramList[FilterWidthPosition].Value.Parse<int>();
        EdgeSensitivity = paramList[EdgeSensitivityPosition].Value.Parse<double>();
        LowerEdgeIntensity = paramList[LowerEdgeIntensityPosition].Value.Parse<double>();
        TransitionDirections = paramList[DirectionPosition].Value.Parse<EdgeTransitionDirections>();
        // The two interval ends are parsed independently. Whatever order the stored values are in
        // is kept as it is.
        MinPosition = paramList[MinPositionPosition].Value.Parse<double>();
        MaxPosition = paramList[MaxPositionPosition].Value.Parse<double>();
        // Parse<bool> must accept the text form the configuration database stores for the
        // drawEdges entry.
        DrawEdges = paramList[DrawEdgesPosition].Value.Parse<bool>();
        LineThickness = paramList[LineThicknessPosition].Value.Parse<int>();
    }
}
}
