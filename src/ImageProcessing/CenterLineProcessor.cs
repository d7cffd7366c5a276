using System;
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System.Runtime.Versioning;
using GALMEZA.Vision.Core.Exceptions;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.ImageProcessing;

/// <summary>
/// Provides image processing operations for detecting and analyzing center lines within defined regions of interest
/// (ROIs) using Hough transform-based techniques.
/// </summary>
/// <remarks>
/// The CenterLineProcessor class is designed for scenarios where precise detection of a pointer's
/// center line within an annulus ROI is required. It extends the functionality of PointerProcessorBase.
/// All center line detection methods assume that the annulus ROI exists and will throw an exception if it is not defined.
/// Canny edge detection is applied when requested by the parameters.
/// </remarks>
[SupportedOSPlatform("Windows")]
public class CenterLineProcessor : PointerProcessorBase<CenterLineParameters>
{
    /// <summary>
    /// Also used as the vision object name that later steps look up.
    /// </summary>
    public const string PointerLineName = "Center Line";
    public override string LineName => PointerLineName;
    public override bool PreserveObjectIndexProperty => false;

    protected override IProcessResult GetProcessResult(IProcessModel processModel, CenterLineParameters parameters)
    {
        return GetCenterLine(processModel, parameters);
    }

    /// <summary>
    /// Detects and analyzes the center line of an annulus within a defined region of interest using Hough transform-based
    /// techniques. This method retrieves the annulus ROI, applies image preprocessing, computes the center line, and encapsulates
    /// the result for further vision processing steps. It is assumed that the annulus ROI already exists; the process will
    /// throw an exception if it does not.
    /// </summary>
    /// <returns>
    /// The processing results with the processed image and the detected center line.
    /// </returns>
    private IProcessResult GetCenterLine(IProcessModel processModel, CenterLineParameters parameters)
    {
        // Only the first annulus ROI is used; any further annulus ROIs are ignored.
        var annulusRoi = GetFirstOrDefaultRoiDefinition(ShapeType.Annulus);
        if (annulusRoi == null)
        {
            throw new InvalidOperationException($"Could not find any annulus ROI for the process.");
        }
        var pointerRoiSource = GetRoiPreprocessedImage(processModel, annulusRoi);
        // Without Canny the image passes through unchanged, so the Hough detector then runs on the
        // preprocessed colour crop.
        var pointerThresholdImg = GetCannyImage(pointerRoiSource, parameters); //If canny is requested, it will be applied, else it will be the same image
        var pointerLineFoundImage = GetCenterLine(parameters, annulusRoi, pointerThresholdImg, out var pointerLine, out var visionObjectContainer);
        // The annotated ROI image must be added before GetCurrentImageResult so that it appears in
        // the composed result image.
        ImageRoiModels.AddModel(annulusRoi, pointerLineFoundImage);
        VisionObjectSets.Register(visionObjectContainer);

        var currentImageResult = GetCurrentImageResult();
        // Returns every registered object in full-image coordinates, not just the center line.
        List<VisionObject> visionObjects = VisionObjectSets.GetOffsetedVisionObjectList();
        return new ProcessLineResult(ProcessType, currentImageResult, pointerLine, visionObjects, "Center Line found.");
    }
}
