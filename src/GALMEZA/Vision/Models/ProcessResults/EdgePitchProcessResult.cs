/*
 * Judges an edge-pitch step from an EdgePitchProcessedData record: the measured pitch count must
 * lie in the allowed count range, and the whole measured distance range must fit inside the
 * allowed distance range. DetailedJudge first rejects any range that fails its own validity check
 * and reports which one; only then does it call Judge and build a three-line summary. The same
 * three ranges are also exposed as Min/Value/Max presentable rows.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Interfaces;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public class EdgePitchProcessResult : ProcessResultBase
{
    public override JudgementType JudgeType => JudgementType.EdgePitches;
    public EdgePitchProcessedData ProcessedData { get; }

    public EdgePitchProcessResult(ProcessType processType, Image<Bgr, byte> image, EdgePitchProcessedData result, IEnumerable<VisionObject> visionObjects = null, string details = null)
        : base(processType, image, visionObjects, details)
    {
        ProcessedData = result ?? throw new ArgumentNullException(nameof(result));
    }

    public override bool Judge()
    {
        int actualCount = ProcessedData.ActualCount;
        var countRange = ProcessedData.CountRange;
        var validRange = ProcessedData.ValidDistanceRange;
        var actualRange = ProcessedData.ActualDistanceRange;
        // The count is checked before the distances, and either failure alone fails the judgement.
        if(!countRange.Contains(actualCount, true))
        {
            return false;
        }
        
        if(!validRange.ContainsRange(actualRange, true))
        {
            return false;
        }
        return true;
    }

    public override VisionJudgeResult DetailedJudge()
    {
        int actualCount = ProcessedData.ActualCount;
        var countRange = ProcessedData.CountRange;
        var validRange = ProcessedData.ValidDistanceRange;
        var actualRange = ProcessedData.ActualDistanceRange;
        // An invalid configured or measured range stops here with a false result and a null value,
        // so this path never reaches Judge for it.
        if(!countRange.IsValid())
        {
            return new(false, $"Pitch count range ({countRange.Min}-{countRange.Max}) is not valid.", null);
        }

        if(!validRange.IsValid())
        {
            return new(false, $"Valid pitch distance range ({validRange.Min}-{validRange.Max}) is not valid.", null);
        }

        if(!actualRange.IsValid())
        {
            return new(false, $"Actual pitch distance range ({actualRange.Min}-{actualRange.Max}) is not valid.", null);
        }

        // The value carried by this result is the actual pitch count, not the distances.
        return new VisionJudgeResult(
            Judge(),
            $"Pitch count Value:{actualCount} Min:{countRange.Min} Max:{countRange.Max}.\r\n" +
            $"Valid pitch range: ({validRange.Min}-{validRange.Max})\r\n" +
            $"Actual pitch range: ({actualRange.Min}-{actualRange.Max})",
            actualCount
        );
    }

    public override IEnumerable<RowColumnValueSet> GetNonShapePresentableData()
    {
        return new List<RowColumnValueSet>()
        {
            RowColumnValueSet.GetNonIndexableSet("Pitch Count", GenerateRangeData(ProcessedData.CountRange, ProcessedData.ActualCount)),
            RowColumnValueSet.GetNonIndexableSet("Valid Pitch Range", GenerateRangeData(ProcessedData.ValidDistanceRange)),
            RowColumnValueSet.GetNonIndexableSet("Actual Pitch Range", GenerateRangeData(ProcessedData.ActualDistanceRange)),
        };
    }

    /// <summary>
    /// Only the count row passes a value, so the count set gets Min, Value and Max, while the two
    /// distance sets get just Min and Max.
    /// </summary>
    private static IEnumerable<RowColumnValue> GenerateRangeData<T>(Range<T> range, T? nullableValue = null)
        where T : struct, IComparable<T>
    {
        return GenerateRangeData(range.Min, nullableValue, range.Max);
    }

    private static IEnumerable<RowColumnValue> GenerateRangeData<T>(T min, T? nullableValue, T max)
        where T : struct
    {
        List<RowColumnValue> values = new()
        {
            new("Min", min),
        };
        // A null value adds no row, which keeps Max directly after Min.
        if(nullableValue.HasValue) 
        {
            T value = nullableValue.GetValueOrDefault();
            values.Add(new("Value", value));
        }
        values.Add(new("Max", max));
        return values;
    }
}   
