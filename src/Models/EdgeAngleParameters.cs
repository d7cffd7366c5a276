/*
 * Holds the settings for an edge-angle step: how a projected edge scan runs, whether and how found
 * edges are drawn, and an angle window bounded by MinAngle and MaxAngle. It fulfils
 * IProjectedEdgeDetectionParameters. It also adds fixed members for the allowed edge count and the
 * drawing colors, which are not stored settings. Nine catalog entries, in position order 0 to 8,
 * describe the stored settings. LoadParameters parses a stored list back by the same positions,
 * converting each entry to the type its property needs.
 */
using System.Collections.Generic;
using System.Drawing;

using static GALMEZA.CommonModels.DataType;
using static GALMEZA.CommonModels.ParityType;
using static GALMEZA.Extensions.ParsingExtensions;

using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

public class EdgeAngleParameters : VisionProcessParameters, IProjectedEdgeDetectionParameters
{
    public const EdgeScanDirection OrientationDefaultValue = EdgeScanDirection.LeftToRight;
    public const int FilterWidthDefaultValue = 5;
    public const double EdgeSensitivityDefaultValue = 30.0;
    public const double LowerEdgeIntensityDefaultValue = 5;
    public const EdgeTransitionDirections DirectionDefaultValue = EdgeTransitionDirections.Both;
    public const bool DrawEdgesDefaultValue = false;
    public const int LineThicknessDefaultValue = 1;
    
    /// <summary>
    /// The default angle window is -1 to 1. The catalog allows each bound from -180 to 180 but
    /// marks both as canBeModified: false.
    /// </summary>
    public const double MinAngleDefaultValue = -1;
    public const double MaxAngleDefaultValue = 1;
    
    /// <summary>
    /// Each position is the index of the matching entry both in ParameterCatalogStatic and in the
    /// list that LoadParameters reads. The positions run from 0 to 8 with no gaps, so inserting a
    /// setting means renumbering every setting after it.
    /// </summary>
    public const int OrientationPosition = 0;
    public const int FilterWidthPosition = 1;
    public const int EdgeSensitivityPosition = 2;
    public const int LowerEdgeIntensityPosition = 3;
    public const int DirectionPosition = 4;
    public const int DrawEdgesPosition = 5;
    public const int LineThicknessPosition = 6;
    public const int MinAnglePosition = 7;
    public const int MaxAnglePosition = 8;
    
    // Detection
    public EdgeScanDirection ScanDirection { get; protected set; }
    public int FilterWidth { get; protected set; }
    public double EdgeSensitivity { get; protected set; }
    public double LowerEdgeIntensity { get; protected set; }
    public EdgeTransitionDirections TransitionDirections { get; protected set; }
    public bool DrawEdges { get; protected set; }
    public int LineThickness { get; protected set; }
    public double MinAngle { get; protected set; }
    public double MaxAngle { get; protected set; }
    
    /// <summary>
    /// Enum entries name their enum type through enumType and give no bounds. lineThickness is
    /// restricted to odd values from 1 to 5, which leaves 1, 3 and 5.
    /// </summary>
    public static readonly IReadOnlyCollection<ParameterBase> ParameterCatalogStatic = new List<ParameterBase>
    {
        // Detection
        new ("scanDirection", DataType.Enum, OrientationDefaultValue, enumType: typeof(EdgeScanDirection), position:OrientationPosition),
        new ("windowSize", DataType.Int32, FilterWidthDefaultValue, 0, 100, position:FilterWidthPosition),
        new ("sensitivity", DataType.Double, EdgeSensitivityDefaultValue, 1, 100, position:EdgeSensitivityPosition),
        new ("minEdgeValue", DataType.Double, LowerEdgeIntensityDefaultValue, 1, 255, position:LowerEdgeIntensityPosition),
        new ("edgeDirection", DataType.Enum, DirectionDefaultValue, enumType: typeof(EdgeTransitionDirections), position:DirectionPosition),
        new ("drawEdges", DataType.Boolean, DrawEdgesDefaultValue, position:DrawEdgesPosition),
        new ("lineThickness", DataType.Int32, LineThicknessDefaultValue, 1, 5, Odd, position:LineThicknessPosition),
        new ("MinAngle", DataType.Double, MinAngleDefaultValue, -180, 180, canBeModified:false, position:MinAnglePosition),
        new ("MaxAngle", DataType.Double, MaxAngleDefaultValue, -180, 180, canBeModified:false, position:MaxAnglePosition),
    };
    
    public override IReadOnlyCollection<ParameterBase> ParameterCatalog => ParameterCatalogStatic;
    
    /// <summary>
    /// Fixed at one, so the interface reports a single allowed edge instead of reading a stored
    /// setting.
    /// </summary>
    public int MaxEdgesAllowed => 1;
    /// <summary>
    /// Color.FromArgb with three arguments gives red 200, green 0 and blue 0 with full alpha. A new
    /// Color is built on every read, and edges and lines get the same shade.
    /// </summary>
    public Color EdgeColor => Color.FromArgb(200, 0, 0);
    public Color LineColor => Color.FromArgb(200, 0, 0);

    public EdgeAngleParameters()
    {
        ScanDirection = OrientationDefaultValue;
        FilterWidth = FilterWidthDefaultValue;
        EdgeSensitivity = EdgeSensitivityDefaultValue;
        LowerEdgeIntensity = LowerEdgeIntensityDefaultValue;
        TransitionDirections = DirectionDefaultValue;
        DrawEdges = DrawEdgesDefaultValue;
        LineThickness = LineThicknessDefaultValue;
        MinAngle = MinAngleDefaultValue;
        MaxAngle = MaxAngleDefaultValue;
    }
    
    public EdgeAngleParameters(EdgeScanDirection scanDirection, int filterWidth, double edgeSensitivity, 
        double lowerEdgeIntensity, EdgeTransitionDirections transitionDirections, bool drawEdges, int lineThickness,
        double minAngle, double maxAngle)
    {
        ScanDirection = scanDirection;
        FilterWidth = filterWidth;
        EdgeSensitivity = edgeSensitivity;
        LowerEdgeIntensity = lowerEdgeIntensity;
        TransitionDirections = transitionDirections;
        DrawEdges = drawEdges;
        LineThickness = lineThickness;
        MinAngle = minAngle;
        MaxAngle = maxAngle;
    }
    
    /// <summary>
    /// Copies every stored setting one by one. The fixed members need no copying because they are
    /// computed.
    /// </summary>
    public EdgeAngleParameters(EdgeAngleParameters basedOn)
    {
        ScanDirection = basedOn.ScanDirection;
        FilterWidth = basedOn.FilterWidth;
        EdgeSensitivity = basedOn.EdgeSensitivity;
        LowerEdgeIntensity = basedOn.LowerEdgeIntensity;
        TransitionDirections = basedOn.TransitionDirections;
        DrawEdges = basedOn.DrawEdges;
        LineThickness = basedOn.LineThickness;
        MinAngle = basedOn.MinAngle;
        MaxAngle = basedOn.MaxAngle;
    }
    
    public override object Clone() => new EdgeAngleParameters(this);
    
    /// <summary>
    /// Enum and bool entries go through the same Parse&lt;T&gt; call as the numbers, so each stored
    /// string must be readable as its target type. The list needs at least nine entries in catalog
    /// order.
    /// </summary>
    protected override void LoadParameters(IList<ProcessParamValue> paramList)
    {
        ScanDirection = paramList[OrientationPosition].Value.Parse<EdgeScanDirection>();
        FilterWidth = paramList[FilterWidthPosition].Value.Parse<int>();
        EdgeSensitivity = paramList[EdgeSensitivityPosition].Value.Parse<double>();
        LowerEdgeIntensity = paramList[LowerEdgeIntensityPosition].Value.Parse<double>();
        TransitionDirections = paramList[DirectionPosition].Value.Parse<EdgeTransitionDirections>();
        DrawEdges = paramList[DrawEdgesPosition].Value.Parse<bool>();
        LineThickness = paramList[LineThicknessPosition].Value.Parse<int>();
        MinAngle = paramList[MinAnglePosition].Value.Parse<double>();
        MaxAngle = paramList[MaxAnglePosition].Value.Parse<double>();
    }
}
