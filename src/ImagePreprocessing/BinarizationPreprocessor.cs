using Emgu.CV;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Properties;
using GALMEZA.Vision.DB.Interfaces;
using System.Drawing;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImagePreprocessing;

/// <summary>
/// Image binarization <see cref="ImagePreprocessor{TPreprocessParameters}"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public class BinarizationPreprocessor : ImagePreprocessor<BinarizeParameters>
{       
    /// <summary>
    /// Gather information about preprocessing operation and get resulting values.
    /// </summary>
    /// <param name="source">Source mat</param>
    /// <param name="threshold">Resulting threshold</param>
    /// <param name="roiID">ID of the ROI</param>
    /// This method is only for statistics
    private void ReportDataToVisualizer(Mat source, int threshold, int roiID) 
    {
        // Reporting is optional: with no container or visualizer service, statistics are silently
        // skipped.
        var dataVisualizer = ImagePreprocessorServiceContainer?.DataVisualizerService;
        if (dataVisualizer is null) return;
        // There is one data set per ROI id and process name, so each ROI gets its own histogram.
        var set = dataVisualizer.GetOrCreateDataSet(roiID, PreprocessVisionDbCatalog.GetPresentableProcessName(PreprocessType), Resource.Histogram);
        var data = GALMEZAImaging.GetHistogramDoubleArray(source);
        set.SetAxesNames(Resource.Intensity, Resource.Pixels);
        set.AddValues(data);
        // The computed threshold is drawn as a constant line so it can be compared against the
        // histogram.
        set.AddConstantY(threshold, new DataVisualizerConstantFormat(VisualizerPlacement.Top, DataSetLineStyle.Solid));
    }


    /// <inheritdoc />
    protected override Mat PreprocessImage(Mat source, BinarizeParameters parameters, IRoiDefinition roi = null)
    {
        // The histogram is built from the input, not the binary output, so it shows the
        // distribution the threshold was chosen from.
        var result = GALMEZAImaging.Binarize(source, parameters, out var thresh);
        ReportDataToVisualizer(source, thresh, GetRoiId(roi));
        return result;
    }
}
