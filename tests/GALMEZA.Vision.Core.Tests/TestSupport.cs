using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// Builds what a caller hands the library (images drawn in memory, process models filled as a caller fills them) and
/// runs inspections as a caller runs them.
/// </summary>
internal static class TestSupport
{
    public static readonly MCvScalar Black = new(0, 0, 0), White = new(255, 255, 255);

    /// <summary>A BGR image of the given size filled with one colour.</summary>
    public static Mat Filled(int width, int height, MCvScalar colour)
    {
        var mat = new Mat(height, width, DepthType.Cv8U, 3);
        mat.SetTo(colour);
        return mat;
    }

    /// <summary>A rectangular ROI.</summary>
    public static IRoiDefinition Rect(int x, int y, int width, int height, int id = 1) =>
        new RectangularRoiDefinition(new Rectangle(x, y, width, height), id);

    /// <summary>
    /// A process model of the given type over the captured image, with one value per catalogue parameter in position
    /// order: the catalogue's initial value, or the given value where its parameter is named.
    /// </summary>
    public static ProcessModel CreateProcessModel(ProcessType type, Mat captured, Dictionary<string, object>? values = null,
        Mat? reference = null, params IRoiDefinition[] rois)
    {
        var parameters = ProcessVisionDbCatalog.GetProcessModel(type).ParameterCatalog.OrderBy(p => p.Position);
        return new ProcessModel
        {
            ProcessType = type,
            Bitmaps = new ProcessBitmapSet(captured.ToBitmap(), reference?.ToBitmap()),
            Roi = new RoiData(rois, DataOutsideRoiCondition.FullSize),
            ProcessParamValues = parameters.Select(p => new ProcessParamValue
            {
                Value = values != null && values.TryGetValue(p.Name, out var value)
                    ? ParameterBase.ConvertParamValueToString(value, p.DataType)
                    : ParameterBase.GetParameterInitialValue(p)
            }).ToList(),
            RunningStep = new Vstep { Id = 1 }
        };
    }

    /// <summary>
    /// Runs one inspection as a caller does, through <c>ImageProcessing.ProcessImage</c>, over the given ROIs or the
    /// whole image.
    /// </summary>
    public static IProcessResult Inspect(ProcessType type, Mat image, Dictionary<string, object>? values = null,
        VisionObjectManager? manager = null, IImagePreprocessorServiceContainer? container = null, params IRoiDefinition[] rois) =>
        ImageProcessing.ImageProcessing.ProcessImage(
            CreateProcessModel(type, image, values, null, rois.Length > 0 ? rois : [Rect(0, 0, image.Width, image.Height)]),
            container!, manager ?? new VisionObjectManager());
}

/// <summary>A caller's service container whose data visualizer keeps every set it hands out.</summary>
internal sealed class RecordingVisualizer : IImagePreprocessorServiceContainer, IDataVisualizerService
{
    /// <summary>Each set handed out, with the ROI id and process name it was asked under.</summary>
    public List<(int RoiId, string ProcessName, DataVisualizerSet Set)> Sets { get; } = [];

    public IDataVisualizerService DataVisualizerService { get => this; set { } }

    public DataVisualizerSet GetOrCreateDataSet(int roiId, string processName, string setName)
    {
        var set = new DataVisualizerSet(Sets.Count, setName);
        Sets.Add((roiId, processName, set));
        return set;
    }
}
