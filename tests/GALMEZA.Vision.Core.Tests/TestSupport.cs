using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// Builds what a caller hands the library: images drawn in memory and process models filled as a caller fills them.
/// </summary>
internal static class TestSupport
{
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
}
