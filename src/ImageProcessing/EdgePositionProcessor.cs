/*
 * Reports where a single edge lies inside one ROI and judges it against a configured minimum and
 * maximum position. The base class detects the edges and calls RunEdgeProcessPerRoi, which passes
 * the ROI image to ProcessEdgePosition. That method rejects null inputs and turns an empty edge
 * list into an error result. Otherwise it hands the first detected edge to GetProcessResult. The
 * result carries that edge for plotting and one vision object describing it.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Properties;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing
{
	[SupportedOSPlatform("Windows")]
	public class EdgePositionProcessor
		: EdgeProcessorBase<EdgePositionParameters>
	{
		/// <summary>
		/// Decimal places kept in the reported position, so 123.4567891 is reported as 123.45679.
		/// </summary>
		public const int RoundingDecimals = 5;

		public override bool IsSingleRoiProcess => true;

		public override bool IsObjectManagerRequired => true;

		public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

		public override bool PreserveObjectIndexProperty => true;

		/// <inheritdoc/>
		public override EdgeProcessResultData RunEdgeProcessPerRoi(
			RoiProcessingInput<Emgu.CV.Structure.Bgr, byte> roiInput,
			EdgePositionParameters parameters,
			ProjectedEdgesData edgesData)
		{
			var roiModel = roiInput.SourceModel;
			var source = roiModel.Image.Mat;
			return ProcessEdgePosition(parameters, source, edgesData, roiInput);
		}

		private EdgeProcessResultData ProcessEdgePosition(EdgePositionParameters parameters,
			Mat source, ProjectedEdgesData edgesData,
			RoiProcessingInput<Emgu.CV.Structure.Bgr, byte> roiInput)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException(nameof(parameters));
			}

			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (edgesData == null)
			{
				throw new ArgumentNullException(nameof(edgesData));
			}

			// With no edges there is nothing to measure: the error result shows the unmarked ROI
			// image, and both lists are empty, so no marker or vision object is produced.
			if (edgesData.FoundEdges.Count == 0)
			{
				var emptyEdgeList = new List<DetectedEdge>();
				var emptyVisionObjectList = new List<VisionObject>();
				var emptyProcessResult = GetErrorProcessResult("No edges found.", source.ToImage<Emgu.CV.Structure.Bgr, byte>());
				return new EdgeProcessResultData(emptyProcessResult, emptyEdgeList, emptyVisionObjectList);
			}

			// Only the first edge is used; any further detected edges are ignored and are not
			// returned for plotting.
			var edge = edgesData.FoundEdges[0];
			var result = GetProcessResult(parameters, source, edge, out var visionObjects, roiInput);

			return new EdgeProcessResultData(result, [edge], visionObjects);
		}

		private IProcessResult GetProcessResult(EdgePositionParameters parameters, Mat source,
			DetectedEdge foundEdge, out List<VisionObject> visionObjects,
			RoiProcessingInput<Emgu.CV.Structure.Bgr, byte> roiInput)
		{
			visionObjects = new List<VisionObject>();

			var minPosition = parameters.MinPosition;
			var maxPosition = parameters.MaxPosition;

			var edgeDrawn = parameters.DrawEdges
				? GALMEZAImaging.DrawGenericEdges(source, [foundEdge], parameters.EdgeColor, parameters.LineThickness)
				: source.Clone();

			// The drawing uses the ROI-local edge, while the vision object and the reported value
			// use the edge from GetOffsetedEdge with the ROI's source location.
			var offsetedEdge = foundEdge.GetOffsetedEdge(roiInput.SourceRoiLocation);
			var edgeVisionObject = new VisionObject(0, "Found Edge",
				new EdgeComparablePositionInfo(offsetedEdge, minPosition, maxPosition));
			visionObjects.Add(edgeVisionObject);
			var roundedPosition = Math.Round(offsetedEdge.AdjustedPosition, RoundingDecimals);

			return new ProcessRangeResult<double>(ProcessType,
				edgeDrawn.ToImage<Emgu.CV.Structure.Bgr, byte>(), minPosition,
				maxPosition, roundedPosition, details: $"Edge found at: {roundedPosition}.");
		}
	}
}
