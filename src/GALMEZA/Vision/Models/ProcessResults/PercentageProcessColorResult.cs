/*
 * Judges a color step by the area-percentage result's own validity flag, on top of the HSV ranges
 * held by ProcessColorResult. The context overloads swap in a new AreaPercentageResult before
 * judging, and other context types fail without changing state. Its presentable data lists its own
 * HSV ranges, then an optional excluded HSV range, then the area figures. The rejection-only rows
 * appear only when color rejection was attempted.
 */
using System.Text;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public class PercentageProcessColorResult : ProcessColorResult, IProcessResult
{
    public AreaPercentageResult AreaResult { get; private set; }
    public HSVRange ColorRangeToExclude { get; private set; }

    public PercentageProcessColorResult(ProcessType processType, Emgu.CV.Image<Emgu.CV.Structure.Bgr,byte> image,
        HSVRange ranges, AreaPercentageResult areaPercentageResult, HSVRange colorRangeToExclude = null,
        IEnumerable<VisionObject> visionObjects = null, string details = null)
        : base(processType, image, ranges, visionObjects, details)
    {
        ColorRangeToExclude = colorRangeToExclude;
        AreaResult = areaPercentageResult;
    }

    public override bool Judge()
    {
        return AreaResult.IsValidPercentage;
    }

    public override bool Judge(object context)
    {
        if(context is not AreaPercentageResult result)
        {
            return false;
        }
        AreaResult = result;
        return Judge();
    }

    public override VisionJudgeResult DetailedJudge()
    {
        return new VisionJudgeResult(Judge(), GetJudgeDetails(), AreaResult);
    }

    public override VisionJudgeResult DetailedJudge(object context)
    {
        if(context is not AreaPercentageResult result)
        {
            return new VisionJudgeResult(false, "Context is not valid.", context);
        }
        AreaResult = result;
        return DetailedJudge();
    }

    /// <summary>
    /// This override rebuilds the base layout so that the excluded range can sit between the own
    /// HSV set and the area set.
    /// </summary>
    public override IEnumerable<RowColumnValueSet> GetNonShapePresentableData()
    {
        List<RowColumnValueSet> columnValues = new()
        {
            RowColumnValueSet.GetNonIndexableSet("HSV", GetOwnHsvRangesColumnValues())
        };
        // With no excluded range, the output matches the base class: the HSV set, then the area
        // set.
        if(ColorRangeToExclude is not null)
        {
            var excludedHsvResults = RowColumnValueSet.GetNonIndexableSet("Excluded HSV", GenerateRowColumnValuesFromHsvRange(ColorRangeToExclude));
            columnValues.Add(excludedHsvResults);
        }
        columnValues.AddRange(GetSpecificNonShapePresentableData());
        return columnValues;
    }

    protected override IEnumerable<RowColumnValueSet> GetSpecificNonShapePresentableData()
    {
        // Percentages are rounded to PresentableRoundingDecimals (4) places, so 12.345678 becomes
        // 12.3457.
        var results = new List<RowColumnValue>()
        {
            new("Matched Area %", Math.Round(AreaResult.MatchedPercentage, PresentableRoundingDecimals)),
            new("Minimum Area %", Math.Round(AreaResult.MinimumPercentage, PresentableRoundingDecimals)),
            new("Is Valid Percentage", AreaResult.IsValidPercentage)
        };

        if(AreaResult.AttemptedColorRejection)
        {
            // GetValueOrDefault turns a missing value into 0, so a null rejected percentage shows
            // as 0 here.
            results.Add(new("Matched Area (No rejection) %", Math.Round(AreaResult.MatchedPercentageNoRejection.GetValueOrDefault(), PresentableRoundingDecimals)));
            results.Add(new("Rejected Area %", Math.Round(AreaResult.MatchedRejectionPercentage.GetValueOrDefault(), PresentableRoundingDecimals)));
        }

        var rejectionRelatedResults = RowColumnValueSet.GetNonIndexableSet("Area Percentage", results);
        return new List<RowColumnValueSet>()
        {
            rejectionRelatedResults
        };
    }

    /// <summary>
    /// This text is appended after the inherited HSV lines, and it reports only the matched and
    /// minimum area, not the rejection figures.
    /// </summary>
    protected override void GetSpecificJudgeDetails(ref StringBuilder sb)
    {
        sb.Append($"Area percentage: {Math.Round(AreaResult.MatchedPercentage, PresentableRoundingDecimals)}%; Minimum: {Math.Round(AreaResult.MinimumPercentage, PresentableRoundingDecimals)}%.");
    }
}
