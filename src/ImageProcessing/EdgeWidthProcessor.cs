/*
 * Measures the width between two edges found in one ROI and judges it against a minimum and
 * maximum width. ProcessEdgesData sends lists of fewer than two edges to
 * GetMissingEdgesProcessResult, which builds an error result. Otherwise GetComputableEdges picks
 * the pair according to the selection mode, and the pair and the remaining edges are drawn when
 * enabled. GetEdgeWidthProcessResult then turns the absolute position difference into a range
 * result. All found edges go back for plotting, with vision objects for both chosen edges and the
 * width.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing
{
	[SupportedOSPlatform("Windows")]
	public class EdgeWidthProcessor
		: EdgeProcessorBase<EdgeWidthParameters>
	{
		public const int EdgeWidthDecimalPrecision = 4;
		public const string FirstEdgeStr = "First Edge";
		public const string SecondEdgeStr = "Second Edge";
		public const string EdgeWidthStr = "Edge width";

		public override bool IsSingleRoiProcess => true;

		public override bool IsObjectManagerRequired => true;

		public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

		public override bool PreserveObjectIndexProperty => true;

		/// <inheritdoc/>
		public override EdgeProcessResultData RunEdgeProcessPerRoi(
			RoiProcessingInput<Emgu.CV.Structure.Bgr, byte> roiInput,
			EdgeWidthParameters parameters,
			ProjectedEdgesData edgesData)
		{
			var roiModel = roiInput.SourceModel;
			var source = roiModel.Image.Mat;

			return ProcessEdgesData(parameters, source, edgesData);
		}

		private EdgeProcessResultData ProcessEdgesData(EdgeWidthParameters parameters, 
			Mat source, ProjectedEdgesData edgesData)
		{
			var edges = edgesData.FoundEdges;
			var drawEdges = parameters.DrawEdges;
			var thickness = parameters.LineThickness;
			var edgeColor = parameters.EdgeColor;
			var arrowColor = parameters.ArrowColor;

			// Zero or one edge cannot give a width, so this path never reaches the pair selection
			// below.
			if (edges.Count < 2)
			{
				return GetMissingEdgesProcessResult(source, edges, drawEdges, edgeColor, thickness);
			}

			// Selection throws for an odd count in inner-gap mode, bad or equal indexes, or an
			// unknown mode, and the exception leaves this method without a result.
			var computableEdges = GetComputableEdges(edges, parameters);
			var result = drawEdges
				? DrawAllEdges(source, computableEdges, edges.Except(computableEdges), edgeColor, arrowColor, thickness)
				: source.Clone();

			var edgeWidthResult = GetEdgeWidthProcessResult(result, computableEdges,
				parameters.MinWidth, parameters.MaxWidth);

			// Every found edge, not just the chosen pair, is returned, so the base class plots a
			// marker for each.
			var validEdgeList = edges.ToList();
			var visionObjects = GetEdgeVisionObjects(computableEdges.FirstEdge,
				computableEdges.LastEdge, edgeWidthResult);

			return new EdgeProcessResultData(edgeWidthResult, validEdgeList, visionObjects);
		}

		private EdgeProcessResultData GetMissingEdgesProcessResult(Mat source, 
			IReadOnlyList<DetectedEdge> foundEdges, bool drawEdges,
			System.Drawing.Color edgeColor, int thickness)
		{
			List<DetectedEdge> validEdgeList = [];
			var visionObjects = new List<VisionObject>();
			var edgeImage = source.Clone();

			// With exactly one edge, that edge is still drawn, plotted and described as the first
			// edge. With none, the error result shows the undrawn copy and both lists stay empty.
			if (foundEdges.Count == 1)
			{
				edgeImage = drawEdges
				? GALMEZAImaging.DrawGenericEdges(edgeImage, foundEdges, edgeColor, thickness, true)
				: edgeImage;

				var onlyEdge = foundEdges[0];
				visionObjects.AddRange(GetEdgeVisionObjects(onlyEdge));
				validEdgeList.Add(onlyEdge);
			}

			var edgeWidthResult = GetErrorProcessResult(
				$"At least two edges are needed to get the width.\r\n" +
					$"Current edge count: {foundEdges.Count}",
				edgeImage.ToImage<Emgu.CV.Structure.Bgr, byte>(false));

			return new EdgeProcessResultData(edgeWidthResult, validEdgeList, visionObjects);
		}

		private ProcessRangeResult<double> GetEdgeWidthProcessResult(Mat result,
			ComputableEdges computableEdges, double minWidth, double maxWidth)
		{
			var resultImage = result.ToImage<Emgu.CV.Structure.Bgr, byte>();
			var distance = GetDistanceBetweenEdges(computableEdges);
			// Rounded to four decimals: edges at 12.5 and 87.25 give 74.75, and a gap of 10.123456
			// gives 10.1235.
			var roundedEdgeDistance = Math.Round(distance, EdgeWidthDecimalPrecision);
			return new ProcessRangeResult<double>(ProcessType,
				resultImage, minWidth, maxWidth, roundedEdgeDistance,
				details: $"Edge Width: {roundedEdgeDistance} px.");
		}

		private static Mat DrawAllEdges(Mat source,
			IEnumerable<DetectedEdge> chosenEdges,
			IEnumerable<DetectedEdge> remainingEdgeList,
			System.Drawing.Color edgeColor,
			System.Drawing.Color arrowColor,
			int thickness)
		{
			Mat result = source.Clone();

			// Draw Outer edges
			result = GALMEZAImaging.DrawGenericEdges(result, chosenEdges, edgeColor, thickness, false);
			// Only the chosen pair gets the arrow. The remaining edges are drawn afterwards with
			// the final argument set to true rather than false.
			result = GALMEZAImaging.DrawDistanceArrow(result, chosenEdges, arrowColor, thickness);

			// Then all other edges.
			result = remainingEdgeList.Any()
				? GALMEZAImaging.DrawGenericEdges(result, remainingEdgeList, edgeColor, thickness, true)
				: result;

			return result;
		}

		private static List<VisionObject> GetEdgeVisionObjects(DetectedEdge firstEdge,
			DetectedEdge? lastEdge = null, ProcessRangeResult<double>? widthResult = null)
		{
			if (firstEdge == null)
			{
				throw new ArgumentNullException(nameof(firstEdge));
			}

			// Ids count up from 0 in the order added, so a full call yields First Edge 0, Second
			// Edge 1 and Edge width 2; the width object carries the value and its Judge() outcome.
			int id = 0;
			var firstEdgeVisionObject = new VisionObject(id++, FirstEdgeStr, new EdgePositionInfo(firstEdge));

			List<VisionObject> visionObjectList = [firstEdgeVisionObject];

			if (lastEdge != null)
			{
				var lastEdgeVisionObject = new VisionObject(id++, SecondEdgeStr, new EdgePositionInfo(lastEdge));
				visionObjectList.Add(lastEdgeVisionObject);
			}

			if (widthResult != null)
			{
				var widthVisionObject = new VisionObject(id++, EdgeWidthStr, 
					new EdgeWidthInfo(widthResult.Value, widthResult.Judge()));
				visionObjectList.Add(widthVisionObject);
			}

			return visionObjectList;
		}

		private static ComputableEdges GetComputableEdges(IReadOnlyList<DetectedEdge> foundEdges, EdgeWidthParameters parameters)
			=> parameters.SelectionMode switch
			{
				EdgeWidthSelectionMode.OuterGap => GetOutermostEdges(foundEdges),
				EdgeWidthSelectionMode.InnerGap => GetInnermostEdges(foundEdges),
				EdgeWidthSelectionMode.UsingIndexes => GetCustomEdges(foundEdges, parameters.StartIndex, parameters.FinishIndex),
				_ => throw new InvalidOperationException($"Edge selection mode '{parameters.SelectionMode}' not supported."),
			};

		/// <summary>
		/// Takes the first and last entries in list order, so with edges [a, b, c, d] the pair is a
		/// and d.
		/// </summary>
		private static ComputableEdges GetOutermostEdges(IReadOnlyList<DetectedEdge> edges)
		{
			if (edges.Count < 2)
			{
				throw new InvalidOperationException("Could not get outer-most edges. Found edges count is lower than two.");
			}

			var firstEdge = edges[0];
			var lastEdge = edges[edges.Count - 1];
			return new ComputableEdges(firstEdge, lastEdge);
		}

		private static ComputableEdges GetInnermostEdges(IReadOnlyList<DetectedEdge> edges)
		{
			if (edges.Count % 2 != 0)
			{
				throw new InvalidOperationException("Could not get inner-most edges. Found edges count is odd.");
			}

			// For an even count the middle two are chosen: with 6 edges, indexes 2 and 3. A count
			// of 2 gives indexes 0 and 1, the same pair as the outer gap.
			var firstIndex = edges.Count / 2 - 1;
			var secondIndex = firstIndex + 1;
			var firstEdge = edges[firstIndex];
			var lastEdge = edges[secondIndex];
			return new ComputableEdges(firstEdge, lastEdge);
		}

		/// <summary>
		/// Both indexes must lie inside the found list and differ. Their order is free because the
		/// distance is absolute, but the edge at the first index is labelled First Edge.
		/// </summary>
		private static ComputableEdges GetCustomEdges(IReadOnlyList<DetectedEdge> foundEdges, int firstIndex, int secondIndex)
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

			var firstEdge = foundEdges[firstIndex];
			var lastEdge = foundEdges[secondIndex];

			return new ComputableEdges(firstEdge, lastEdge);
		}

		private static double GetDistanceBetweenEdges(ComputableEdges edges)
		{
			if (edges == null)
			{
				throw new ArgumentNullException(nameof(edges));
			}

			// Absolute difference of adjusted positions, so the width is never negative whatever
			// order the pair was chosen in.
			return Math.Abs(edges.FirstEdge.AdjustedPosition - edges.LastEdge.AdjustedPosition);
		}

	}

	/// <summary>
	/// Holds the chosen edge pair and exposes it as a two-item read-only list, so it can be passed
	/// to drawing calls and to Except like any edge sequence. Edges is filled once from the
	/// constructor values, and a with-expression copies that list unchanged. Changing FirstEdge or
	/// LastEdge that way leaves Edges holding the old pair, so build a new instance instead.
	/// </summary>
	public record class ComputableEdges(
		DetectedEdge FirstEdge, DetectedEdge LastEdge) : IReadOnlyList<DetectedEdge>
	{
		public IReadOnlyList<DetectedEdge> Edges { get; } = [FirstEdge, LastEdge];

		public int Count => Edges.Count;

		public DetectedEdge this[int index] => Edges[index];

		public IEnumerator<DetectedEdge> GetEnumerator() => Edges.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Edges.GetEnumerator();
	}

}
