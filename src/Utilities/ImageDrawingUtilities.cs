/*
 * Draws the rotated rectangles of vision objects onto an image in one colour.
 * GenerateRectangleCollection lazily yields only the objects whose shape is a RectangleInfo and
 * skips all others.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using Emgu.CV;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Utilities;

[SupportedOSPlatform("Windows")]
public static class ImageDrawingUtilities
{
    public static void DrawRectanglesOnImage<TColor, TDepth>(ref Image<TColor, TDepth> image, 
        IEnumerable<VisionObject> blobs,
        Color color)
        where TColor : struct, IColor where TDepth : new()
    {
        if (!blobs.Any())
            return;

        // The iterator is lazy, so it is enumerated once by Any and again by the loop.
        IEnumerable<RectangleInfo>? rectanglesCollection = GenerateRectangleCollection(blobs);

        // An empty object list returns without drawing, but a non-empty list with no rectangle
        // shapes throws.
        if (!rectanglesCollection.Any())
            throw new InvalidOperationException("There is no rectangle info to draw.");

        foreach (RectangleInfo rectangleInfo in rectanglesCollection)
        {
            GALMEZAImaging.DrawRotatedRectangle(ref image, rectangleInfo.Vertices, color, 2);
        }
    }

    private static IEnumerable<RectangleInfo> GenerateRectangleCollection(IEnumerable<VisionObject> visionObjects)
    {
        if (!visionObjects.Any())
            yield break;

        foreach (VisionObject visionObject in visionObjects)
        {
            if (visionObject.ShapeInfo is not RectangleInfo rectangleInfo)
                continue;

            yield return rectangleInfo;
        }
    }
}
