/*
 * Counts blobs by contour detection. LocateBlobs forwards to the public static
 * LocateBlobsThroughContours, which other code can call directly to also get the raw contours and
 * to keep shape rotations within 45 degrees. The ApplyCanny and GetMinAreaRectangle flags pick one
 * of four contour helpers, and only the Canny branches receive the Canny settings. The drawn
 * result is converted to the caller's color and depth types.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Core.Utilities;
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV.Util;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public class ContourBlobCountProcessor : BlobCountProcessorBase<ContourBlobCountParameters>
{
    protected override Image<Bgr, byte> LocateBlobs(Image<Bgr, byte> source,
        ContourBlobCountParameters parameters, out List<VisionObject> detectedBlobs)
    {
        // The contours are discarded and rotations keep the 90 degree range, because the base
        // class only needs the image and the objects.
        return LocateBlobsThroughContours(source, parameters, out detectedBlobs, out VectorOfVectorOfPoint _);
    }

    public static Image<TColor, TDepth> LocateBlobsThroughContours<TColor, TDepth>(
        Image<TColor, TDepth> source, IContourBasedBlobDetectionParameters blobDetectionParams,
        out List<VisionObject> detectedBlobs, out VectorOfVectorOfPoint contours, bool use45degreesRange = false)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // Null arguments throw before any parameter is read.
        if (source == null) throw new ArgumentNullException(nameof(source));
        if (blobDetectionParams == null) throw new ArgumentNullException(nameof(blobDetectionParams));
        
        var lineColor = blobDetectionParams.LineColor;
        var applyCanny = blobDetectionParams.ApplyCanny;
        var getMinAreaRectangle = blobDetectionParams.GetMinAreaRectangle;
        var maxBlobsAllowed  = blobDetectionParams.MaxBlobsAllowed;
        var lineThickness = blobDetectionParams.LineThickness;
        var cannyKSize = blobDetectionParams.CannyKernelSize;
        var cannyLowerThreshold = blobDetectionParams.CannyLowerThreshold;
        var cannyUpperThreshold = blobDetectionParams.CannyUpperThreshold;
        var cannyL2Grad = blobDetectionParams.CannyUseL2Gradient;

        // For example, ApplyCanny true with GetMinAreaRectangle false runs LocateBlobsCanny, while
        // both false runs plain LocateBlobs with only color, thickness and the MaxBlobsAllowed
        // cap.
        var resMat = (applyCanny, getMinAreaRectangle) switch
        {
            (true, true) => source.Mat.LocateBlobsMinRectAreaCanny(out detectedBlobs, out contours, lineColor,
                cannyKSize, cannyLowerThreshold, cannyUpperThreshold, cannyL2Grad, 
                lineThickness, maxBlobsAllowed),
            (true, false) => source.Mat.LocateBlobsCanny(out detectedBlobs, out contours, lineColor,
                cannyKSize, cannyLowerThreshold, cannyUpperThreshold, cannyL2Grad, 
                lineThickness, maxBlobsAllowed),
            (false, true) => source.Mat.LocateBlobsMinRectArea(out detectedBlobs, out contours, lineColor, 
                lineThickness, maxBlobsAllowed),
            (false, false) => source.Mat.LocateBlobs(out detectedBlobs, out contours, lineColor, 
                lineThickness, maxBlobsAllowed)
        };
        // The adjustment runs after detection and changes each object's shape info in place.
        if (use45degreesRange) AdaptRotationTo45DegreesRange(ref detectedBlobs);
        return resMat.ToImage<TColor, TDepth>();
    }

    /// <summary>
    /// Make sure the shape info is contained within 45 degrees range instead of 90.
    /// </summary>
    private static void AdaptRotationTo45DegreesRange(ref List<VisionObject> visionObjects)
    {
        foreach (var visionObj in visionObjects)
        {
            visionObj.ShapeInfo.EnsureRotationFormat(true);
        }
    }
}
