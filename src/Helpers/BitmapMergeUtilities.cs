/*
 * Pastes processed ROI crops back into a full image and returns the merged result as a Bitmap or
 * an Emgu CV image. For each chunk, the chunk's mask selects the ROI on an ImageRoiManager, and
 * the chunk's Bitmap, or its Image when Bitmap is null, replaces that region. With several chunks
 * the manager is a shared canvas and the output is full-size. With one chunk the manager is built
 * on that chunk's mask and the caller's outside-ROI condition is applied. GetResultingImage wraps
 * plain ROI models as cropped models and feeds them to the image merge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Managers;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Helpers;

[System.Runtime.Versioning.SupportedOSPlatform("Windows")]
public static class BitmapMergeUtilities
{
    public static Bitmap MergeProcessedRoiResults(IEnumerable<ICroppedRoiModel<Bgr, byte>>? processedChunks, DataOutsideRoiCondition baseMaskApplication, Bitmap baseBitmap)
    {
        // With no chunks, baseBitmap itself is returned. The sequence is enumerated several times
        // in this method, so a lazy source is re-evaluated on each pass.
        if (processedChunks == null || !processedChunks.Any())
        {
            return baseBitmap;
        }

        // The count decides the merge mode. With one chunk the manager is built on that chunk's
        // mask, so the caller's outside-ROI condition, including RoiOnly, can be applied at the
        // end.
        var count = processedChunks.Count();
        // The using statement disposes the manager on return, so the result must be taken out
        // through GetBitmapCopy before then.
        using var global = count > 1 ? GenerateMultiGlobalManager(baseMaskApplication, baseBitmap) : new ImageRoiManager<Bgr, byte>(baseBitmap, processedChunks.First().AppliedMask, false);

        foreach (var chunk in processedChunks)
        {
            // SetNewRoi runs for every chunk, including the one the single-chunk manager was built
            // on, so each replacement works against that chunk's own mask.
            global.SetNewRoi(chunk.AppliedMask);
            if (chunk.Bitmap is not null)
            {
                global.ReplaceRoiContent(chunk.Bitmap);
            }
            else
            {
                global.ReplaceRoiContent(chunk.Image);
            }
        }

        // Several chunks always give FullSize output. With RoiOnlyFullSize the canvas already
        // starts blank, so the full-size output keeps a blank background outside the ROIs.
        return global.GetBitmapCopy(count > 1 ? DataOutsideRoiCondition.FullSize : baseMaskApplication);
    }

    /// <summary>
    /// Image counterpart of MergeProcessedRoiResults, with the same empty, single-chunk and
    /// multi-chunk rules. It returns baseImage itself when there are no chunks.
    /// </summary>
    public static Image<TColor, TDepth> MergeProcessedRoiResultsImage<TColor, TDepth>(IEnumerable<ICroppedRoiModel<TColor, TDepth>>? processedChunks, DataOutsideRoiCondition baseMaskApplication, Image<TColor, TDepth> baseImage)
        where TColor : struct, IColor
        where TDepth : new()
    {
        if (processedChunks == null || !processedChunks.Any())
        {
            return baseImage;
        }

        var count = processedChunks.Count();
        using var global = count > 1 ? GenerateMultiGlobalManagerImage(baseMaskApplication, baseImage) : new ImageRoiManager<TColor, TDepth>(baseImage, processedChunks.First().AppliedMask);

        foreach (var chunk in processedChunks)
        {
            global.SetNewRoi(chunk.AppliedMask);
            if (chunk.Bitmap is not null)
            {
                global.ReplaceRoiContent(chunk.Bitmap);
            }
            else
            {
                global.ReplaceRoiContent(chunk.Image);
            }
        }

        return global.GetImageCopy(count > 1 ? DataOutsideRoiCondition.FullSize : baseMaskApplication);
    }

    /// <summary>
    /// Builds the shared canvas for several ROIs. FullSize starts from the base bitmap, while
    /// RoiOnlyFullSize starts from a blank image of the same size. RoiOnly is rejected because one
    /// crop cannot hold several ROIs.
    /// </summary>
    private static ImageRoiManager<Bgr, byte> GenerateMultiGlobalManager(DataOutsideRoiCondition baseMaskApplication, Bitmap baseBitmap)
    {
        return baseMaskApplication switch
        {
            DataOutsideRoiCondition.FullSize => new ImageRoiManager<Bgr, byte>(baseBitmap, false),
            DataOutsideRoiCondition.RoiOnlyFullSize => new ImageRoiManager<Bgr, byte>(baseBitmap.Size),
            DataOutsideRoiCondition.RoiOnly => throw new ArgumentException("Cannot apply cropped roi application if there is more than one roi definitions.", nameof(baseMaskApplication)),
            _ => throw new ArgumentException("Data Outside Roi condition is not implemented.", nameof(baseMaskApplication)),
        };
    }

    /// <summary>
    /// Generic counterpart of GenerateMultiGlobalManager, handling each DataOutsideRoiCondition in
    /// the same way.
    /// </summary>
    private static ImageRoiManager<TColor, TDepth> GenerateMultiGlobalManagerImage<TColor, TDepth>(DataOutsideRoiCondition baseMaskApplication, Image<TColor, TDepth> baseImage)
        where TColor : struct, IColor
        where TDepth : new()
    {
        return baseMaskApplication switch
        {
            DataOutsideRoiCondition.FullSize => new ImageRoiManager<TColor, TDepth>(baseImage),
            DataOutsideRoiCondition.RoiOnlyFullSize => new ImageRoiManager<TColor, TDepth>(baseImage.Size),
            DataOutsideRoiCondition.RoiOnly => throw new ArgumentException("Cannot apply cropped roi application if there is more than one roi definitions.", nameof(baseMaskApplication)),
            _ => throw new ArgumentException("Data Outside Roi condition is not implemented.", nameof(baseMaskApplication)),
        };
    }

    /// <summary>
    /// Wraps each paste model's image and ROI as a cropped model placed at offset within
    /// originalImageSize, or within source.Size when that is null, and then merges them onto
    /// source. An empty pasteModels returns source unchanged. One model keeps roiCondition, while
    /// two or more force full-size output and reject RoiOnly.
    /// </summary>
    public static Image<TColor, TDepth> GetResultingImage<TColor, TDepth>(Image<TColor, TDepth> source, IEnumerable<ImageRoiModel<TColor, TDepth>> pasteModels, DataOutsideRoiCondition roiCondition, Point offset, Size? originalImageSize = null)
        where TColor : struct, IColor
        where TDepth : new()
    {
        var croppedRoiModels = new List<ICroppedRoiModel<TColor, TDepth>>();
        foreach (var model in pasteModels)
        {
            croppedRoiModels.Add(new CroppedRoiModel<TColor, TDepth>(model.Image, model.Roi, originalImageSize ?? source.Size, offset));
        }

        return MergeProcessedRoiResultsImage(croppedRoiModels, roiCondition, source);
    }
}
