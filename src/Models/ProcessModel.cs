using System.Drawing;
using System.Runtime.Versioning;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Everything an inspection step needs to run: its images, ROIs, preprocess chain, process type and
/// parameter values, and the step being run. A caller fills it and passes it to
/// <c>ImageProcessing.ProcessImage</c>.
/// </summary>
[SupportedOSPlatform("Windows")]
public class ProcessModel : IProcessModel
{
    /// <summary>
    /// Images of the step, one per image type (capture and reference).
    /// </summary>
    public ProcessBitmapSet Bitmaps { get; set; } = new();

    /// <inheritdoc />
    public ProcessImageType ProcessBitmapType { get; private set; } = ProcessImageType.Captured;

    /// <summary>
    /// Image of the current image type (<see cref="ProcessBitmapType"/>).
    /// </summary>
    public Bitmap Bitmap => Bitmaps.GetBitmap(ProcessBitmapType);

    /// <inheritdoc />
    public RoiData Roi { get; set; } = new();

    /// <inheritdoc />
    public List<IPreprocessModel> Preprocesses { get; set; } = [];

    /// <inheritdoc />
    public bool ApplyPreprocessing { get; set; } = true;

    /// <inheritdoc />
    public ProcessType ProcessType { get; set; }

    /// <inheritdoc />
    public List<ProcessParamValue> ProcessParamValues { get; set; } = [];

    /// <summary>
    /// Step being run; processors register their result under its id.
    /// </summary>
    public IKeyData RunningStep { get; set; }

    /// <inheritdoc />
    public void SetBitmapType(ProcessImageType newBitmapType) => ProcessBitmapType = newBitmapType;

    /// <summary>
    /// Replaces the image of the current image type.
    /// </summary>
    public void SetCurrentBitmap(Bitmap newBitmap) => Bitmaps.SetBitmap(newBitmap, ProcessBitmapType);

    /// <summary>
    /// A copy that shares the images, preprocess models and parameter values, with its own image slots
    /// (so <see cref="SetCurrentBitmap"/> on the copy leaves this model alone) and <paramref name="explicitRoi"/> when given.
    /// </summary>
    public object GetShallowCopy(RoiData explicitRoi = null)
    {
        var copy = (ProcessModel)MemberwiseClone();
        copy.Bitmaps = new ProcessBitmapSet { Capture = Bitmaps.Capture, Reference = Bitmaps.Reference };
        copy.Roi = explicitRoi ?? Roi;
        return copy;
    }

    /// <summary>
    /// A copy with its own images, ROI data, preprocess models and parameter value list.
    /// </summary>
    public object Clone()
    {
        var copy = (ProcessModel)MemberwiseClone();
        copy.Bitmaps = new ProcessBitmapSet(Bitmaps);
        copy.Roi = new RoiData(Roi);
        copy.Preprocesses = Preprocesses.GetCopy().ToList();
        copy.ProcessParamValues = [.. ProcessParamValues];
        return copy;
    }
}
