/*
 * Base for color-judging results: it converts the given HSVRange into percentage ranges once,
 * keeps the hue, saturation and value parts in private fields, and reports them rounded to four
 * decimals. Subclasses supply the judging and two hooks. GetJudgeDetails writes the HSV lines and
 * then calls the text hook, and GetNonShapePresentableData places an HSV set ahead of the
 * subclass's sets. SetResultProperties can be called again to replace the stored ranges, which
 * changes every later report.
 */
using System.Text;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Core.Models;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public abstract class ProcessColorResult : ProcessResultBase, IProcessResult
{
    /// <summary>
    /// Shared rounding for every displayed figure here and in subclasses, so 0.123456 shows as
    /// 0.1235.
    /// </summary>
    protected const int PresentableRoundingDecimals = 4;

    /// <summary>
    /// These are filled only by SetResultProperties, so they hold the percentage form of the
    /// ranges, not the raw HSVRange.
    /// </summary>
    private HueTestableRanges _hueRanges;
    private Range<double> _saturationRange;
    private Range<double> _valueRange;

    protected abstract void GetSpecificJudgeDetails(ref StringBuilder sb);
    protected abstract IEnumerable<RowColumnValueSet> GetSpecificNonShapePresentableData();

    public override JudgementType JudgeType => JudgementType.Color;

    public ProcessColorResult(ProcessType processType, Emgu.CV.Image<Emgu.CV.Structure.Bgr,byte> image, HSVRange ranges, IEnumerable<VisionObject> visionObjects = null, string details = null)
        : base(processType, image, visionObjects, details)
    {
        // Setting the fields here means the report methods can read them right after construction.
        if(ranges is null) throw new ArgumentNullException(nameof(ranges));
        SetResultProperties(ranges);
    }

    public void SetResultProperties(HSVRange ranges)
    {
        if(ranges is null) throw new ArgumentNullException(nameof(ranges));
        // The conversion result is split into three fields, and the HSVRange itself is not kept.
        var percentageRange = ranges.GetPercentageRanges();
        _hueRanges = percentageRange.HueRanges;
        _saturationRange = percentageRange.SaturationRange;
        _valueRange = percentageRange.ValueRange;
    }

    public string GetJudgeDetails()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"Hue range: {Math.Round(_hueRanges.FirstRange.Min, PresentableRoundingDecimals)}-{Math.Round(_hueRanges.FirstRange.Max, PresentableRoundingDecimals)}.");
        // The second hue line is written only when a second range exists.
        if(_hueRanges.SecondRange is not null)
        {
            sb.AppendLine($"Hue second range: {Math.Round(_hueRanges.SecondRange.Min, PresentableRoundingDecimals)}-{Math.Round(_hueRanges.SecondRange.Max, PresentableRoundingDecimals)}.");
        }
        sb.AppendLine($"Saturation range: {Math.Round(_saturationRange.Min, PresentableRoundingDecimals)}-{Math.Round(_saturationRange.Max, PresentableRoundingDecimals)}.");
        sb.AppendLine($"Color value range: {Math.Round(_valueRange.Min, PresentableRoundingDecimals)}-{Math.Round(_valueRange.Max, PresentableRoundingDecimals)}.");

        // Subclass text follows the last AppendLine, so it starts on its own line.
        GetSpecificJudgeDetails(ref sb);

        return sb.ToString();
    }

    /// <summary>
    /// Subclasses may override this to insert sets between the HSV set and their own sets, as the
    /// percentage result does.
    /// </summary>
    public override IEnumerable<RowColumnValueSet> GetNonShapePresentableData()
    {
        List<RowColumnValueSet> columnValues = new()
        {
            RowColumnValueSet.GetNonIndexableSet("HSV", GetOwnHsvRangesColumnValues())
        };
        columnValues.AddRange(GetSpecificNonShapePresentableData());
        return columnValues;
    }

    /// <summary>
    /// Reads the converted fields, whereas GenerateRowColumnValuesFromHsvRange reads a raw HSVRange
    /// directly.
    /// </summary>
    protected List<RowColumnValue> GetOwnHsvRangesColumnValues()
    {
        double minHue = Math.Round(_hueRanges.FirstRange.Min, PresentableRoundingDecimals);
        double maxHue = Math.Round(_hueRanges.FirstRange.Max, PresentableRoundingDecimals);
        double? secondMinHue = _hueRanges.SecondRange is null ? null : Math.Round(_hueRanges.SecondRange.Min, PresentableRoundingDecimals);
        double? secondMaxHue = _hueRanges.SecondRange is null ? null : Math.Round(_hueRanges.SecondRange.Max, PresentableRoundingDecimals);
        double minSaturation = Math.Round(_saturationRange.Min, PresentableRoundingDecimals);
        double maxSaturation = Math.Round(_saturationRange.Max, PresentableRoundingDecimals);
        double minValue = Math.Round(_valueRange.Min, PresentableRoundingDecimals);
        double maxValue = Math.Round(_valueRange.Max, PresentableRoundingDecimals);
        return GenerateRowColumnValuesFromHsvValues(minHue, maxHue, secondMinHue, secondMaxHue, minSaturation, maxSaturation, minValue, maxValue);
    }

    /// <summary>
    /// This is static, so it can format any range, such as an excluded one, without touching this
    /// instance's fields; it does not call GetPercentageRanges.
    /// </summary>
    protected static List<RowColumnValue> GenerateRowColumnValuesFromHsvRange(HSVRange range)
    {
        double minHue = Math.Round(range.HueRanges.FirstRange.Min, PresentableRoundingDecimals);
        double maxHue = Math.Round(range.HueRanges.FirstRange.Max, PresentableRoundingDecimals);
        double? secondMinHue = range.HueRanges.SecondRange is null ? null : Math.Round(range.HueRanges.SecondRange.Min, PresentableRoundingDecimals);
        double? secondMaxHue = range.HueRanges.SecondRange is null ? null : Math.Round(range.HueRanges.SecondRange.Max, PresentableRoundingDecimals);
        double minSaturation = Math.Round(range.SaturationRange.Min, PresentableRoundingDecimals);
        double maxSaturation = Math.Round(range.SaturationRange.Max, PresentableRoundingDecimals);
        double minValue = Math.Round(range.ValueRange.Min, PresentableRoundingDecimals);
        double maxValue = Math.Round(range.ValueRange.Max, PresentableRoundingDecimals);
        return GenerateRowColumnValuesFromHsvValues(minHue, maxHue, secondMinHue, secondMaxHue, minSaturation, maxSaturation, minValue, maxValue);
    }

    /// <summary>
    /// Rows come out in a fixed order (hue, optional second hue, saturation, value), which fixes
    /// the column layout.
    /// </summary>
    private static List<RowColumnValue> GenerateRowColumnValuesFromHsvValues(double minHue, double maxHue, double? secondMinHue, double? secondMaxHue,
        double minSaturation, double maxSaturation, double minValue, double maxValue)
    {
        var results = new List<RowColumnValue>()
        {
            new("Min Hue", minHue),
            new("Max Hue", maxHue),
        };
        // Both second hue bounds come from the same null check, so they are present together or
        // not at all.
        if(secondMinHue.HasValue && secondMaxHue.HasValue) 
        {
            results.Add(new RowColumnValue("Second Min Hue", secondMinHue));
            results.Add(new RowColumnValue("Second Max Hue", secondMaxHue));
        }
        results.Add(new RowColumnValue("Min Saturation", minSaturation));
        results.Add(new RowColumnValue("Max Saturation", maxSaturation));
        results.Add(new RowColumnValue("Min Value", minValue));
        results.Add(new RowColumnValue("Max Value", maxValue));
        return results;
    }
}
