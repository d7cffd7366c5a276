/*
 * Counts blobs with a watershed segmentation. LocateBlobs checks its arguments, then passes the
 * kernel size, binarization, inversion, minimum-area-rectangle and blob-cap settings to the
 * Watershed extension, whose output Mat becomes the result image. Counting, merging and reordering
 * come from BlobCountProcessorBase.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Core.Utilities;
using System.Drawing;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.ImageProcessing;

using Models;

[SupportedOSPlatform("Windows")]
public class WatershedBlobCountProcessor : BlobCountProcessorBase<WatershedBlobCountParameters>
{
    protected override Image<Bgr, byte> LocateBlobs(Image<Bgr, byte> source,
        WatershedBlobCountParameters parameters, out List<VisionObject> detectedBlobs)
    {
        if (source == null) throw new ArgumentNullException(nameof(source));
        if (parameters == null) throw new ArgumentNullException(nameof(parameters));

        var kernelSize = parameters.KernelSize;
        var applyThreshold = parameters.Binarize;
        var invertValues = parameters.InvertValues;
        var getMinAreaRectangle = parameters.GetMinAreaRectangle;
        var maxBlobCount = parameters.MaxBlobsAllowed;
        
        return source.Mat.Watershed(out detectedBlobs, kernelSize, applyThreshold,
            invertValues, getMinAreaRectangle, maxBlobCount).ToImage<Bgr, byte>();
    }
}
