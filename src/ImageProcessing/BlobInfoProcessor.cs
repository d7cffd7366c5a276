/*
 * Detects blobs in each ROI and records them as vision objects without judging them, so the result
 * is always a pass carrying the image produced by the detection helper. ApplyCanny decides whether
 * edge detection is used, with the kernel size, thresholds and L2 gradient flag taken from the
 * parameters.
 */
using System.Drawing;
using GALMEZA.MVVM.Helpers.DataInput;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Utilities;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Models;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class BlobInfoProcessor : RoiSeparableImageProcessorBase<BlobInfoParameters>
{
    public override bool IsSingleRoiProcess => false;
    public override bool IsObjectManagerRequired => false;
    public override bool PreserveObjectIndexProperty => true;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        BlobInfoParameters parameters, out VisionObjectSets visionObjectSets)
    {
        var inputModel = roiInput.SourceModel;
        visionObjectSets = new VisionObjectSets();
        var kernelSize = parameters.CannyKernelSize;
        var cannyLowThreshold = parameters.CannyLowerThreshold;
        var cannyHighThreshold = parameters.CannyUpperThreshold;
        var cannyL2Gradient = parameters.CannyUseL2Gradient;
        var applyCanny = parameters.ApplyCanny;

        var result = inputModel.Image.Mat;
        // The Mat is passed by ref, so the helper can replace it with its own output, which then
        // becomes the result image. The detected objects are registered against this ROI.
        var detectedInfo = GALMEZAImaging.GetBlobDetectedInfo(ref result, applyCanny, kernelSize, 
            cannyLowThreshold, cannyHighThreshold, cannyL2Gradient, true);
        visionObjectSets.RegisterRange(detectedInfo, inputModel.Roi); 
        return new PassProcessResult(ProcessType, result.ToImage<Bgr, byte>(), details: null);
    }
}
