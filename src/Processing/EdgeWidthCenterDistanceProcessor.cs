/*
 * Measures, for one ROI, the midpoint position between two selected detected edges and reports it
 * as a range-checked result with an annotated image. RunEdgeProcessPerRoi passes the ROI image and
 * the edges supplied by the base class to ProcessEdgesData, which returns an error result when
 * fewer than two edges exist. Otherwise the selection mode picks a pair (outermost, innermost or
 * by index), CalculateDistance derives the value, DrawAllEdges optionally annotates a copy of the
 * image, and the value is judged against MinWidth and MaxWidth. Vision objects for the edges and
 * the result are returned together with the found edges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using EmguMat = Emgu.CV.Mat;

namespace GALMEZA.Vision.Core.Processing;

/// <summary>
/// Represents an image processor that gets the distance between edges.
/// </summary>
[SupportedOSPlatform("Windows")]
public class EdgeWidthCenterDistanceProcessor : EdgeProcessorBase<EdgeWidthParameters>
{
    #region Constants

    /// <summary>
    /// Gets the edge width maximum decimal precision value.
    /// </summary>
    public const int EdgeWidthDecimalPrecision = 4;

    /// <summary>
    /// Defines the first edge constant.
    /// </summary>
    public const string FirstEdgeStr = "First Edge";

    /// <summary>
    /// Defines the second edge constant.
    /// </summary>
    public const string SecondEdgeStr = "Second Edge";

    /// <summary>
    /// Defines the edge width constant.
    /// </summary>
    public const string EdgeWidthStr = "Edge width";

    /// <summary>
    /// Defines the edge center constant.
    /// </summary>
    public const string EdgeCenterStr = "Edge center";

    /// <summary>
    /// Defines the edge center distance constant.
    /// </summary>
    public const string EdgeCenterDistanceStr = "Edge center distance";

    #endregion

    public override bool IsSingleRoiProcess => true;
    public override bool IsObjectManagerRequired => true;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;
    public override bool PreserveObjectIndexProperty => true;

    /// <summary>
    /// Entry point called once per ROI; the ROI's source Mat is the image that every drawing step
    /// starts from.
    /// </summary>
    public override EdgeProcessResultData RunEdgeProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, EdgeWidthParameters parameters, ProjectedEdgesData edgesData)
    {
        var source = roiInput.SourceModel.Image.Mat;
        return ProcessEdgesData(parameters, source, edgesData);
    }

    #region Private methods

    private EdgeProcessResultData ProcessEdgesData(EdgeWidthParameters parameters, EmguMat source, ProjectedEdgesData edgesData)
    {
        var foundEdges = edgesData.FoundEdges;
        var drawEdges = parameters.DrawEdges;
        var lineThickness = parameters.LineThickness;
        var edgeColor = parameters.EdgeColor;
        var arrowColor = parameters.ArrowColor;

        // The count check runs before any selection mode, so the selectors below never see fewer
        // than two edges from this path.
        if (foundEdges.Count < 2)
        {
            return GetMissingEdgesProcessResult(source, foundEdges, drawEdges, edgeColor, lineThickness);
        }

        var result = GetComputableEdges(foundEdges, parameters);
        // Both branches return a copy, so the ROI's source Mat is never drawn on.
        var mat = drawEdges ? DrawAllEdges(source, result, foundEdges, edgeColor, arrowColor, lineThickness) : source.Clone();
        // The value judged against the min/max range is the midpoint from CalculateDistance, not
        // the gap between the edges.
        var processResult = GetEdgeWidthCenterProcessResult(mat, result, parameters.MinWidth, parameters.MaxWidth);

        var foundEdgesList = foundEdges.ToList();
        // The vision objects are numbered 0, 1, 2 for first edge, second edge and result, in that
        // order.
        var edgeVisionObjects = GetEdgeVisionObjects(result.ComputableEdges.FirstEdge, result.ComputableEdges.LastEdge, processResult);

        return new EdgeProcessResultData(processResult, foundEdgesList, edgeVisionObjects);
    }

    /// <summary>
    /// With zero edges, nothing is drawn and both returned lists are empty; with one edge, that
    /// edge is drawn dashed (when drawing is on) and kept as the only found edge and vision object.
    /// </summary>
    private EdgeProcessResultData GetMissingEdgesProcessResult(EmguMat source, IReadOnlyList<DetectedEdge> foundEdges, bool drawEdges, Color edgeColor, int thickness)
    {
        List<DetectedEdge> newFoundEdges = [];
        List<VisionObject> edgesVisionObjects = [];

        var sourceClone = source.Clone();

        if (foundEdges.Count == 1)
        {
            sourceClone = drawEdges ? sourceClone.DrawGenericEdges(foundEdges, edgeColor, thickness, isDashedLine: true) : sourceClone;
            var foundEdge = foundEdges[0];
            edgesVisionObjects.AddRange(GetEdgeVisionObjects(firstEdge: foundEdge));
            newFoundEdges.Add(foundEdge);
        }

        var edgeCount = foundEdges.Count;
        // The message reports the actual count, e.g. "Current edge count: 1", and the image is the
        // copy, annotated or not.
        var edgeWidthCenterProcessResult
            = GetErrorProcessResult($"At least two edges are needed to get the width.\r\nCurrent edge count: {edgeCount}", sourceClone.ToImage<Bgr, byte>(tryShareData: true));

        return new EdgeProcessResultData(
            edgeWidthCenterProcessResult,
            newFoundEdges,
            edgesVisionObjects);
    }

    private ProcessRangeResult<double> GetEdgeWidthCenterProcessResult(EmguMat mat,
        ComputedEdgeWidthDistance result,
        double minWidth,
        double maxWidth)
    {
        // tryShareData lets the Image reuse the Mat's pixel buffer where possible instead of
        // copying it.
        var image = mat.ToImage<Bgr, byte>(tryShareData: true);
        return new ProcessRangeResult<double>(ProcessType, image, minWidth, maxWidth, result.Distance, details: $"Distance: {result.Distance} px.");
    }

    private static EmguMat DrawAllEdges(EmguMat source,
        ComputedEdgeWidthDistance result, IReadOnlyList<DetectedEdge> foundEdges,
        Color edgeColor, Color arrowColor, int thickness)
    {
        // The found edges other than the measured pair are drawn dashed.
        var middleEdges = foundEdges.Except(result.ComputableEdges);

        var mat = source.Clone();
        mat = mat.DrawGenericEdges(result.ComputableEdges, edgeColor, thickness, false);
        mat = mat.DrawDistanceArrow(result.ComputableEdges, arrowColor, thickness);
        // The marker stands at the computed midpoint along the scan axis and at the ROI's middle
        // across it.
        var center = result.ComputableEdges.FirstEdge.Projection == ImageProjection.Horizontal
            ? new Point((int)result.Distance, source.Height / 2)
            : new Point(source.Width / 2, (int)result.Distance);
        // Draws a small 3x3 ellipse with thickness 2 directly into mat, which is why it is passed
        // by ref.
        GALMEZAImaging.DrawEllipse(ref mat, referencePoint: center, new Size(3, 3), 0, edgeColor, 2);
        mat = middleEdges.Any() ? mat.DrawGenericEdges(middleEdges, edgeColor, thickness, isDashedLine: true) : mat;

        return mat;
    }

    /// <summary>
    /// firstEdge is required; the second edge and the width entry are added only when supplied, so
    /// the single-edge error path gets a one-item list.
    /// </summary>
    private static List<VisionObject> GetEdgeVisionObjects(DetectedEdge firstEdge, DetectedEdge? lastEdge = null, ProcessRangeResult<double>? widthResult = null)
    {
        ArgumentNullException.ThrowIfNull(firstEdge);
        var index = 0;

        List<VisionObject> edgesVisionObjects =
            [
                new VisionObject(index++, FirstEdgeStr, new EdgePositionInfo(firstEdge))
            ];

        if (lastEdge is not null)
            edgesVisionObjects.Add(new VisionObject(index++, SecondEdgeStr, new EdgePositionInfo(lastEdge)));

        if (widthResult is not null)
            edgesVisionObjects.Add(new VisionObject(index++, EdgeWidthStr, new EdgeWidthInfo(widthResult.Value, widthResult.Judge())));

        return edgesVisionObjects;
    }

    private static ComputedEdgeWidthDistance GetComputableEdges(IReadOnlyList<DetectedEdge> foundEdges, EdgeWidthParameters parameters)
    {
        // Any selection mode other than the three listed throws instead of falling back to a
        // default pair.
        return parameters.SelectionMode switch
        {
            EdgeWidthSelectionMode.OuterGap => GetOutermostEdges(foundEdges),
            EdgeWidthSelectionMode.InnerGap => GetInnermostEdges(foundEdges),
            EdgeWidthSelectionMode.UsingIndexes => GetCustomEdges(foundEdges, parameters.StartIndex, parameters.FinishIndex),
            _ => throw new InvalidOperationException($"Edge selection mode '{parameters.SelectionMode}' not supported."),
        };
    }

    private static ComputedEdgeWidthDistance GetOutermostEdges(IReadOnlyList<DetectedEdge> edges)
    {
        if (edges.Count < 2)
        {
            throw new InvalidOperationException("Could not get outer-most edges. Found edges count is lower than two.");
        }

        // Takes the first and last entries of the list as given; their order decides which is
        // outermost.
        ComputableEdges computableEdges = new(FirstEdge: edges[0], LastEdge: edges[^1]);

        return new(computableEdges, CalculateDistance(computableEdges));
    }

    private static ComputedEdgeWidthDistance GetInnermostEdges(IReadOnlyList<DetectedEdge> edges)
    {
        // An odd count has no single middle pair; e.g. 3 edges throw here.
        if (edges.Count % 2 != 0)
        {
            throw new InvalidOperationException("Could not get inner-most edges. Found edges count is odd.");
        }

        // For an even count n, the pair is at n/2 - 1 and n/2; e.g. 4 edges give indices 1 and 2,
        // and 2 edges give 0 and 1.
        int firstEdgeIndex = (edges.Count / 2) - 1;
        int secondEdgeIndex = firstEdgeIndex + 1;

        ComputableEdges computableEdges = new(edges[firstEdgeIndex], edges[secondEdgeIndex]);

        return new(computableEdges, CalculateDistance(computableEdges));
    }

    /// <summary>
    /// Both indices must be in range and different; their order may be reversed, since the distance
    /// uses an absolute difference and the larger position.
    /// </summary>
    private static ComputedEdgeWidthDistance GetCustomEdges(IReadOnlyList<DetectedEdge> foundEdges, int firstIndex, int secondIndex)
    {
        if (firstIndex < 0 || firstIndex >= foundEdges.Count)
        {
            throw new InvalidOperationException($"First index should be in the range [0, {foundEdges.Count - 1}]");
        }

        if (secondIndex < 0 || secondIndex >= foundEdges.Count)
        {
            throw new InvalidOperationException($"Second index should be in the range [0, {foundEdges.Count - 1}]");
        }

        if (firstIndex == secondIndex)
        {
            throw new InvalidOperationException("First and second index have the same value.");
        }

        ComputableEdges computableEdges = new(foundEdges[firstIndex], foundEdges[secondIndex]);

        return new(computableEdges, CalculateDistance(computableEdges));
    }
    #endregion

    #region Big static methods

    private static double GetDistanceBetweenEdges(ComputableEdges edges)
    {
        ArgumentNullException.ThrowIfNull(edges);
        // Absolute difference, so the result does not depend on which edge comes first.
        return Math.Abs(edges.FirstEdge.AdjustedPosition - edges.LastEdge.AdjustedPosition);
    }

    private static double CalculateDistance(ComputableEdges computed)
    {
        // Division and subtraction doesn't guarantee even numbers.
        // This is needed to avoid problems with the drawing or location tracking.
        var distance = Math.Round(GetDistanceBetweenEdges(computed), digits: EdgeWidthDecimalPrecision);
        // Subtracting half the gap from the larger position gives the midpoint; e.g. positions 40
        // and 100 give a gap of 60 and 100 - 30 = 70, each step rounded to four decimals.
        return Math.Round(Math.Max(computed.FirstEdge.AdjustedPosition, computed.LastEdge.AdjustedPosition) - (distance / 2), digits: EdgeWidthDecimalPrecision);
    }
    #endregion
}
