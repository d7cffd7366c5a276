using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Versioning;
using Emgu.CV;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.ImageProcessing;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Utilities;

/// <summary>
/// Provides Utilities for Preprocessing <see cref="IProcessModel"/>'s and Processing it's <see cref="IProcessModel.Roi"/>
/// </summary>
[SupportedOSPlatform("Windows")]
public static class ProcessRoiUtilities
{
    /// <summary>
    /// Preprocesses a <see cref="IRoiData.Bitmap"/> of a <see cref="IProcessModel"/>
    /// </summary>
    /// <remarks>Steps followed:
    /// <list type="number">
    /// <item>Shallow copy the record pre-processes with the current <see cref="IProcessModel.Roi"/></item>
    /// <item>Replace the Roi definitions with the provided processableRoi, to process</item>
    /// <item>If offset is not null, the Roi offset will be offset with it's value</item>
    /// <item>The <see cref="ImageProcessing.ImagePreProcessing"/> will process and return an <see cref="Image{TColor,TDepth}"/></item>
    /// </list>
    /// </remarks>
    public static Image<TColor, TDepth> GetPreprocessedImage<TColor, TDepth>(IProcessModel processModel,
        IRoiDefinition processableRoi,
        DataOutsideRoiCondition roiCondition = DataOutsideRoiCondition.RoiOnlyFullSize,
        List<Preprocess> extraPreprocesses = null, Point? offset = null)
        where TColor : struct, IColor
        where TDepth : new()
    {
        // When preprocessing is off, the whole bitmap is returned as is: offset, mask condition,
        // extra steps and processableRoi are all ignored.
        if (!processModel.ApplyPreprocessing)
        {
            return processModel.Bitmap.ToImage<TColor, TDepth>();
        }

        // The copy gets a new RoiData built from the current Roi, so the offset, mask and
        // definition changes below land on the copy and leave processModel.Roi as it was.
        var newModel = ((IPreprocessShallowCloneable)processModel).GetShallowCopy(new RoiData(processModel.Roi)) as IPreprocessModel;

        // Process EXTRA preprocesses on NEW list, but do NOT MODIFY (that's why we create a shallow copy)
        if (extraPreprocesses is { Count: > 0 })
        {
            // A fresh list keeps processModel.Preprocesses unchanged; without extra steps the copy
            // keeps whatever list GetShallowCopy gave it.
            newModel.Preprocesses = new List<Preprocess>();
            if (processModel.Preprocesses is { Count: > 0 })
            {
                foreach (var p in processModel.Preprocesses)
                {
                    newModel.Preprocesses.Add(p);
                }
            }
            foreach (var extraPreprocess in extraPreprocesses)
            {
                // Extra steps are always enabled and placed after the configured ones, whatever
                // their own IsEnabled or Position. With 3 configured steps, the first extra gets
                // Position 3 and the next Position 4.
                newModel.Preprocesses.Add(new Preprocess
                {
                    IsEnabled = true,
                    Position = newModel.Preprocesses.Count,
                    PreprocessMethod = extraPreprocess.PreprocessMethod,
                    PreprocessParamValues = extraPreprocess.PreprocessParamValues,
                });
            }
        }

        // Offset Roi, if exists
        if (offset != null)
        {
            // The offset adds to the Roi's existing offset instead of replacing it: (10,5) plus
            // (2,-1) gives (12,4).
            newModel.Roi.Offset = new Point(newModel.Roi.Offset.X + offset.Value.X, newModel.Roi.Offset.Y + offset.Value.Y);
        }
        newModel.Roi.MaskAplication = roiCondition;
        // Only processableRoi is processed; any definitions the model's Roi already had are
        // dropped from the copy.
        newModel.Roi.Definitions = new List<IRoiDefinition> { processableRoi };
        return ImagePreProcessing.PreProcessImage<TColor, TDepth>(newModel);
    }
}
