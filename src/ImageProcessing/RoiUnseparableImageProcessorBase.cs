using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Base for steps that treat all regions as one image: the result image is built by pasting region
/// results back onto a copy of the source.
/// </summary>
[SupportedOSPlatform("Windows")]
public abstract class RoiUnseparableImageProcessorBase<TProcessParameters> : ImageProcessorBase<TProcessParameters>
    where TProcessParameters : IVisionProcessParameters, new()
{
    protected ImageRoiModelCollection<Bgr, byte> ImageRoiModels { get; private set; } 
    
    public override void Initialize(ProcessType processType, 
        IProcessModel processModel, IVisionObjectManager vObjectManager,
        ImageProcessorSettings settings, IImagePreprocessorServiceContainer preprocessorServiceContainer)
    {
        base.Initialize(processType, processModel, vObjectManager, settings, preprocessorServiceContainer);
        // A fresh collection on every Initialize, so region models from an earlier run never leak
        // into the next result image.
        ImageRoiModels = new ImageRoiModelCollection<Bgr, byte>();
    }
    
    /// <summary>
    /// There is no output logic, instead we will generate the primary result output based on the paste image method
    /// that allocates the processing result back to the operational image, according to what was specified in the
    /// image processing settings.
    /// </summary>
    protected Image<Bgr, byte> GetCurrentImageResult()
    {
        // Paste uses the model's region offset so each region result lands where it was cut from
        // the source.
        return PasteImageResults(Source.Convert<Bgr, byte>(), ImageRoiModels, 
            ProcessRoiCondition, ProcessModel.Roi.Offset);
    }

    protected override IProcessResult GetErrorProcessResult(Exception ex, 
        Image<Bgr, byte>? explicitImage = null, IEnumerable<VisionObject>? objects = null)
    {
        // Errors always come back as a fail result carrying the exception message as details.
        return GetCurrentProcessResult(false, explicitImage, objects, ex.Message);
    }

    /// <summary>
    /// Returns a process result of type Fail or Pass based on the 'passed' argument. Specify any arguments you wish
    /// to include in the process result. Defaults are the current process image result, the current offseted
    /// collection of <see cref="VisionObject"/>s and no details.
    /// </summary>
    protected IProcessResult GetCurrentProcessResult(bool passed, Image<Bgr, byte>? explicitImage = null, 
        IEnumerable<VisionObject>? objects = null, string? details = null)
    {
        // Without an explicit image, the pasted result is rebuilt on every call, so calling this
        // twice pastes twice.
        var resImage = explicitImage ?? GetCurrentImageResult().Convert<Bgr, byte>();
        // Default objects are the offset list, so positions are in full-image coordinates, not
        // region ones.
        var visionObjects = objects ?? VisionObjectSets.GetOffsetedVisionObjectList();
        return passed 
            ? new PassProcessResult(ProcessType, resImage, visionObjects, details)
            : new FailProcessResult(ProcessType, resImage, visionObjects, details);
    }
}
