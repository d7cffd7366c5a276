/*
 * Judges a color-rejection step by whether the stored pixel-count result reports a valid count,
 * building on the HSV range handling of ProcessColorResult. The context overloads replace the
 * stored MaxPixelCountResult before judging, so later calls to Judge or DetailedJudge see the new
 * result. The detail text is the inherited HSV summary followed by the matched and maximum counts
 * appended here.
 */
using System.Text;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public class ColorRejectionProcessResult : ProcessColorResult, IProcessResult
{
    public MaxPixelCountResult RangeResult { get; private set; }

    public ColorRejectionProcessResult(ProcessType processType, Emgu.CV.Image<Emgu.CV.Structure.Bgr,byte> image, HSVRange ranges,
        MaxPixelCountResult maxPixelCountResult, IEnumerable<VisionObject> visionObjects = null, string details = null)
        : base(processType, image, ranges, visionObjects, details)
    {
        RangeResult = maxPixelCountResult;
    }

    public override bool Judge()
    {
        return RangeResult.IsValidCount;
    }

    /// <summary>
    /// A context of any other type returns false and leaves the stored result unchanged; a matching
    /// one is kept for all later judgements.
    /// </summary>
    public override bool Judge(object context)
    {
        if(context is not MaxPixelCountResult result)
        {
            return false;
        }
        RangeResult = result;
        return Judge();
    }

    public override VisionJudgeResult DetailedJudge()
    {
        return new VisionJudgeResult(Judge(), GetJudgeDetails(), RangeResult);
    }

    public override VisionJudgeResult DetailedJudge(object context)
    {
        if(context is not MaxPixelCountResult result)
        {
            // The rejected context object itself becomes the result value, and the stored
            // pixel-count result is left as it was.
            return new VisionJudgeResult(false, "Context is not valid.", context);
        }
        RangeResult = result;
        return DetailedJudge();
    }

    protected override IEnumerable<RowColumnValueSet> GetSpecificNonShapePresentableData()
    {
        var rejectionRelatedResults = RowColumnValueSet.GetNonIndexableSet("Color Rejection", new List<RowColumnValue>()
        {
            new("Matched Pixel Count", RangeResult.MatchedPixelCount),
            new("Maximum Pixel Count", RangeResult.MaxPixelCount),
            new("Is Valid Count", RangeResult.IsValidCount)
        });
        return new List<RowColumnValueSet>(){ rejectionRelatedResults };
    }

    protected override void GetSpecificJudgeDetails(ref StringBuilder sb)
    {
        sb.Append($"Matched Pixel Count: {RangeResult.MatchedPixelCount}; Maximum Count: {RangeResult.MaxPixelCount}.");
    }
}
