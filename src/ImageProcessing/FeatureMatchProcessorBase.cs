/*
 * Matches a template against the source image inside each ROI and reports the matched keypoint
 * count against a configured minimum. RunProcessPerRoi calls GALMEZAImaging.LocateFeatureMatch and
 * then applies its checks in order: keypoint count, then the found flag, then the enclosing
 * points. When all three pass, the matched object's enclosing points become indexed vision objects
 * tied to the source ROI. The method then returns the same count-based result used for the
 * low-count case.
 */
using GALMEZA.Mathematics;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Interfaces;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;
using GALMEZA.Vision.Models.ProcessResults;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using GALMEZA.Vision.Core.Exceptions;

namespace GALMEZA.Vision.Core.ImageProcessing;

[SupportedOSPlatform("Windows")]
public abstract class FeatureMatchProcessorBase<TFeatureMatchParameters> : RoiSeparableImageProcessorBase<TFeatureMatchParameters> where TFeatureMatchParameters : FeatureMatchParametersBase, new()
{
    public override bool IsSingleRoiProcess => false;
    public override bool IsObjectManagerRequired => false;
    public override bool PreserveObjectIndexProperty => true;
    public override ReferenceCropMode ReferenceCropMode => ReferenceCropMode.LocatedReference;

    protected override IProcessResult RunProcessPerRoi(RoiProcessingInput<Bgr, byte> roiInput, TFeatureMatchParameters parameters, out VisionObjectSets visionObjects)
    {
        // Only the source and template models are used; the other three tuple elements are
        // discarded.
        var (_, sourceModel, templateModel, _, _) = roiInput;
        visionObjects = new VisionObjectSets();
        var minValidKeyPoints = Parameters.MinValidKeyPoints;
        var result = GALMEZAImaging.LocateFeatureMatch(sourceModel.Image.Mat, templateModel.Image.Mat, parameters, out var matchResult);
        Image<Bgr, byte> resImage = result.ToImage<Bgr, byte>();
        var found = matchResult.Found;
        var matchingPoints = matchResult.KeyPointsCount;
        var enclosingPoints = matchResult.EnclosingPoints;
        var matchDetails = matchResult.Details;
        // This check runs before the found flag, so a match with too few keypoints returns early
        // and leaves visionObjects empty. For example, a minimum of 10 with 6 matches returns a
        // count result and never reaches the found check.
        if (matchingPoints < minValidKeyPoints)
        {
            return GenerateMinProcessResult(resImage, minValidKeyPoints, matchingPoints);
        }

        // Reached only when the keypoint minimum is met; the matcher's own details text is passed
        // through to the failure result.
        if (!found)
        {
            return new FailProcessResult(ProcessType, resImage, details: matchDetails);
        }

        // A match reported as found but with null or no enclosing points still fails, because
        // there would be no object geometry to register.
        if (enclosingPoints == null || !enclosingPoints.Any())
        {
            return new FailProcessResult(ProcessType, resImage, details: "Could not get object enclosing points properly.");
        }

        //Adjust to object points location
        List<VisionObject> enclosingPointsVo = GetEnclosingPointsList(enclosingPoints);
        // Each point is stored together with the ROI it was found in, because its coordinates are
        // relative to that ROI's image.
        visionObjects.RegisterRange(enclosingPointsVo, sourceModel.Roi);

        return GenerateMinProcessResult(resImage, minValidKeyPoints, matchingPoints);
    }

    private IProcessResult GenerateMinProcessResult(Image<Bgr, byte> resImage, int minValidKeyPoints, int keyPointsCount, string? details = null)
    {
        // When no details are given, the message falls back to the keypoint count, for example
        // "Matching points found: 12.".
        return new MinProcessResult<int>(ProcessType, resImage, minValidKeyPoints, keyPointsCount, true, details: details ?? $"Matching points found: {keyPointsCount}.");
    }

    private static List<VisionObject> GetEnclosingPointsList(IEnumerable<Point> enclosingPointsVector)
    {
        if (enclosingPointsVector == null)
        {
            throw new ArgumentNullException(nameof(enclosingPointsVector));
        }

        // Vision objects are indexed by their position in this converted list, and names follow
        // the same index: Point_0, Point_1, and so on.
        List<PointInfo> enclosingPoints = enclosingPointsVector.ToPointInfoList();

        List<VisionObject> enclosingPointsVo = new List<VisionObject>();
        for (var ptIdx = 0; ptIdx < enclosingPoints.Count; ptIdx++)
        {
            enclosingPointsVo.Add(new VisionObject(ptIdx, $"Point_{ptIdx}", enclosingPoints[ptIdx]));
        }

        return enclosingPointsVo;
    }
}
