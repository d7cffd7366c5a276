/*
 * Computes a mean intensity for each ROI and reports it against the parameters' Min and Max as a
 * range result. UseBackground chooses between GetImageIntensityOG, which receives Min and Max, and
 * GetBlobImageIntensity, which takes no bounds. No vision objects are registered.
 */
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models.ProcessResults;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class BlobIntensityProcessor : RoiSeparableImageProcessorBase<BlobIntensityParameters>
{
    public override bool IsSingleRoiProcess => false;

    public override bool IsObjectManagerRequired => false;

    public override bool PreserveObjectIndexProperty => true;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.None;
    
    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput,
        BlobIntensityParameters parameters, out VisionObjectSets visionObjectSets)
    {
        var inputModel = roiInput.SourceModel;
        visionObjectSets = new VisionObjectSets();
        
 double blobMean;
        var min = parameters.Min;
        var max = parameters.Max;
        var resMat = inputModel.Image.Mat;
        blobMean = parameters.UseBackground 
            ? resMat.GetImageIntensityOG(min, max)
            : resMat.GetBlobImageIntensity();
        // Cloning gives the result image its own copy of the pixels instead of the ROI image's
        // Mat.
        return new ProcessRangeResult<double>(ProcessType, resMat.Clone().ToImage<Bgr, byte>(), 
            min, max, blobMean, details: $"Min: {min}, Max: {max}, Mean: {blobMean}.");
    }
    
}
