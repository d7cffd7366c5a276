/*
 * Shared pipeline for edge-based ROI processes: it runs projected edge detection on each ROI, lets
 * the derived class turn the found edges into a result, then publishes vision objects and an
 * optional plot. RunProcessPerRoi fixes the order. Detection runs on a copy of the ROI image, then
 * the abstract RunEdgeProcessPerRoi runs, and the returned vision objects are registered against
 * the ROI. Only when a data visualizer service exists are the derivative curve, its threshold
 * lines and a marker for each returned edge added.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Properties;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using Serilog;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing
{
	[SupportedOSPlatform("Windows")]
	public abstract class EdgeProcessorBase<TProjectedEdgeDetectionParameters>
		: RoiSeparableImageProcessorBase<TProjectedEdgeDetectionParameters>
		where TProjectedEdgeDetectionParameters : class, IVisionProcessParameters, IProjectedEdgeDetectionParameters, new()
	{
		/// <inheritdoc/>
		protected override IProcessResult RunProcessPerRoi(
			RoiProcessingInput<Emgu.CV.Structure.Bgr, byte> roiInput,
			TProjectedEdgeDetectionParameters parameters,
			out VisionObjectSets visionObjectSets)
		{
			visionObjectSets = new VisionObjectSets();

			var roiModel = roiInput.SourceModel;
			var source = roiModel.Image.Mat;
			// Detection gets its own copy of the ROI image, so the Mat that the derived class
			// later reads and draws on is a separate object.
			var edgesData = GetProjectedEdgesData(parameters, source.Clone());
			var (result, validEdgeList, visionObjects) = RunEdgeProcessPerRoi(roiInput, parameters, edgesData);

			// An empty list registers nothing, so a failed measurement leaves no empty set tied to
			// the ROI.
			if (visionObjects.Count > 0)
			{
				visionObjectSets.Register(new VisionObjectSet(visionObjects, roiModel.Roi));
			}

			var dataVisualizerService = ImagePreprocessorServiceContainer?.DataVisualizerService;

			if (dataVisualizerService is not null)
			{
				var roiId = GetRoiId(roiModel.Roi);
				var processName = ProcessVisionDbCatalog.GetPresentableProcessName(ProcessType);
				// The data set is keyed by ROI id and presentable process name.
				var dataSet = dataVisualizerService.GetOrCreateDataSet(roiId, processName, Resource.DifferentialCurve);
				dataSet.SetAxesNames(Resource.Position, "");
				VisualizeContantData(parameters, edgesData, dataSet);
				VisualizeEdges(validEdgeList, dataSet);
			}

			return result;
		}

		public abstract EdgeProcessResultData RunEdgeProcessPerRoi(
			RoiProcessingInput<Emgu.CV.Structure.Bgr, byte> roiInput,
			TProjectedEdgeDetectionParameters parameters,
			ProjectedEdgesData edgesData);

		private static ProjectedEdgesData GetProjectedEdgesData(
			TProjectedEdgeDetectionParameters parameters, Mat source)
		{
			return GALMEZAImaging.ProjectedEdgeDetection(source, parameters);
		}

		private static void VisualizeContantData(TProjectedEdgeDetectionParameters parameters,  
			ProjectedEdgesData edgesData, DataVisualizerSet dataSet)
		{
			ArgumentNullException.ThrowIfNull(parameters, nameof(parameters));
			ArgumentNullException.ThrowIfNull(edgesData, nameof(edgesData));

			var gradientArray = edgesData.DxData;

			// An empty derivative skips only the curve and thresholds; VisualizeEdges still runs
			// afterwards and adds its markers.
			if (gradientArray == null || gradientArray.Length == 0)
			{
				Log.Error("Derivative array data is null. Nothing to graph.");
				return;
			}

			var intensity = parameters.LowerEdgeIntensity;
			var sensitivity = parameters.EdgeSensitivity;

			dataSet.AddValues(gradientArray);
			// The lower edge intensity is read on the left axis, which spans 0 to the curve
			// maximum. The edge sensitivity is read on the right axis, fixed at 0 to 100.
			dataSet.AddConstantX(intensity, 
				new DataVisualizerConstantFormat(VisualizerPlacement.Left, DataSetLineStyle.Solid));
			dataSet.AddConstantX(sensitivity, 
				new DataVisualizerConstantFormat(VisualizerPlacement.Right, DataSetLineStyle.Solid));
			dataSet.AddAxis(VisualizerPlacement.Left,
				GALMEZA.Vision.DB.Properties.Resource.intensity, 0, gradientArray.Max());
			dataSet.AddAxis(VisualizerPlacement.Right,
				GALMEZA.Vision.DB.Properties.Resource.sensitivity, 0, 100);
		}

		private static void VisualizeEdges(
			IEnumerable<DetectedEdge> validEdges, DataVisualizerSet dataSet)
		{
			if (dataSet == null)
			{
				Log.Warning("Data visualizer set is null");
				return;
			}

			if (validEdges == null)
			{
				Log.Warning("Valid edge list is null");
				return;
			}
			
			// One filled diamond per non-null edge, placed at its adjusted position and value and
			// labelled, for example, "42.5 px"; null entries are skipped.
			foreach (var validEdge in validEdges)
			{
				if (validEdge == null)
				{
					continue;
				}

				var format = new DataVisualizerFormat($"{validEdge.AdjustedPosition} px",
					System.Drawing.Color.Red, System.Drawing.Color.White,
					DataSetLineStyle.Solid, DataSetLabelAlignment.LowerCenter,
					false);

				dataSet.AddMarker(validEdge.AdjustedPosition, validEdge.Value,
					DataVisualizerMarkerShape.FilledDiamond, format);
			}
		}

	}
}
