/*
 * Runs projected edge detection on an image and returns the result. When a data visualizer service
 * is available, it also plots the edge data for the region of interest: the differential curve,
 * the lower edge intensity, the evaluation point and each detected edge. PreprocessImage gets the
 * image and edge data first, then hands the data to DrawEdges.
 */
using Emgu.CV;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Properties;
using GALMEZA.Vision.DB.Interfaces;
using System.Linq;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing
{
    [SupportedOSPlatform("Windows")]
    public class ProjectedEdgeDetectionProcessor : ImagePreprocessor<ProjectedEdgeDetectionParameters>
    {
        protected override Mat PreprocessImage(Mat source, ProjectedEdgeDetectionParameters parameters, IRoiDefinition? roi = null)
        {
            var output = GALMEZAImaging.ProjectedEdgeDetection(source, parameters, out var data);
            // Drawing must follow detection because it uses the out data, and the output image is
            // returned whether or not anything is drawn.
            DrawEdges(ImagePreprocessorServiceContainer, parameters, data, roi);
            return output;
        }
        private void DrawEdges(IImagePreprocessorServiceContainer container, ProjectedEdgeDetectionParameters parameters, ProjectedEdgesData edgesData, IRoiDefinition? roi = null)
        {
            var visualizer = container?.DataVisualizerService;
            // A missing container or visualizer skips all plotting without failing.
            if (visualizer == null)
                return;
            var (detectedData, differencesAndPositions, evaluationPoint) = edgesData;
            var roiId = GetRoiId(roi);
            var dataSet = visualizer.CreateDataSet(roiId, Resource.DifferentialCurve);
            dataSet.AddValues(differencesAndPositions);
            dataSet.AddConstant(parameters.LowerEdgeIntensity, VisualizerAxis.XAxis);
            dataSet.AddConstant(evaluationPoint, VisualizerAxis.XAxis);
            if (detectedData != null && detectedData.Any())
                foreach (var edge in detectedData)
                {
                    // Entries that are not DetectedEdge are skipped, and each remaining edge gets
                    // a Y-axis constant plus a diamond marker at its adjusted position and value.
                    if (edge is not DetectedEdge) continue;
                    dataSet.AddConstant(edge.AdjustedPosition, VisualizerAxis.YAxis);
                    dataSet.AddMarker(edge.AdjustedPosition, edge.Value, DataVisualizerMarkerShape.filledDiamond);
                }
        }
    }
}
