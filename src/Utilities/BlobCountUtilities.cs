/*
 * Reorders the detected objects of a process result by a sweep direction and, when ShowIndices is
 * set, draws their indices on a copy of the result image. The result is changed in place through
 * SetNewObjectSet and ReplaceImage, and the ref parameter itself is never reassigned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Utilities;

[SupportedOSPlatform("Windows")]
public class BlobCountUtilities
{
    protected static readonly FontFace BlobFontFace = FontFace.HersheySimplex;
    protected static readonly Color OddObjectColor = Color.FromArgb(0, 128, 0);
    protected static readonly Color EvenObjectColor = Color.FromArgb(0, 125, 255);

    public static void ReorderVisionObjectsAndPrintIndices(
        ref IProcessResult procResult,
        IOrderableBlobParameters parameters,
        Point? referencePoint)
    {
        // A null or empty object set leaves the result, including its image, untouched.
        if (procResult.Objects == null || !procResult.Objects.Any())
            return;

        bool showIndices = parameters.ShowIndices;
        BlobCountSweepMode directionSweep = parameters.SweepDirection;
        List<VisionObject>? vObjsSortedBasedOnSweepDirection =
            VisionObjectUtilities.RearrangeVisionObjs(procResult.Objects, directionSweep,
                referencePoint);

        // The stored set is ordered by Index, while the drawing below uses the list in the order
        // RearrangeVisionObjs returned it.
        procResult.SetNewObjectSet(vObjsSortedBasedOnSweepDirection.OrderBy(s => s!.Index));

        if (!showIndices)
            return;

        // Drawing happens on a clone, so the result keeps its old image until ReplaceImage swaps
        // in the annotated copy.
        Image<Bgr, byte> image = procResult.Image.Clone();
        GALMEZAImaging.DrawIndexes(ref image, vObjsSortedBasedOnSweepDirection, BlobFontFace, 0.6,
            OddObjectColor, EvenObjectColor, 2);

        procResult.ReplaceImage(image);
    }


}
