/*
 * Judges a comparable value against a min–max range held in a Range<T> that is built in the
 * constructor. An invalid range does not throw: it is noted in Details and makes both Judge and
 * DetailedJudge fail. ChangeRange, SetMin and SetMax write only to the inner range and leave the
 * public Min and Max properties at their constructor values. Judging and the detail text read the
 * inner range, not those properties.
 */
using System;
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Utilities;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public class ProcessRangeResult<T> : ProcessResultBase, IProcessRangeResult<T>
    where T : struct, IComparable<T>
{
    public override JudgementType JudgeType=> JudgementType.Range;
    public T Min {get; set;}
    public T Max { get; set; }
    public T Value { get; set; }
    private ProcessType rectangleDistortion;
    private readonly Range<T> _range;
    private const int _presentableDecimals = 5;
    
    public ProcessRangeResult(
        ProcessType processType,
        Image<Bgr, byte> image,
        T min,
        T max,
        T value,
        IEnumerable<VisionObject>? visionObjects = null,
        string? details = null)
        : base(processType, image, visionObjects, details)
    {
        Min = min;
        Max = max;
        Value = value;

        _range = new Range<T>(min, max);

        if (!_range.IsValid())
            Details = $"Range: {_range} is invalid";
    }

    public override bool Judge() => _range.IsValid() && _range.Contains(Value, true);

    /// <inheritdoc />
    public override VisionJudgeResult DetailedJudge()
    {
        if (!_range.IsValid())
            return new VisionJudgeResult(false, $"Range ({_range.Min}-{_range.Max}) is not valid.", Value);


        // For double values the numbers are rounded to five decimals only for display, for example
        // 0.1234567 is shown as 0.12346. The judgement and the returned value use the unrounded
        // value.
        if (typeof(T) == typeof(double))
        {
            double roundedVal = Math.Round((double)(object)Value, _presentableDecimals);
            double roundedMin = Math.Round((double)(object)_range.Min, _presentableDecimals);
            double roundedMax = Math.Round((double)(object)_range.Max, _presentableDecimals);
            return new VisionJudgeResult(Judge(),
                $"Value:{roundedVal} Min:{roundedMin} Max:{roundedMax}", Value);
        }

        return new VisionJudgeResult(Judge(),
            $"Value:{Value} Min:{_range.Min} Max:{_range.Max}", Value);
    }

    /// <summary>
    /// Min is set before max. Whether the new range is valid is checked only later, by Judge,
    /// DetailedJudge or IsValid.
    /// </summary>
    public void ChangeRange(T newMin, T newMax)
    {
        SetMin(newMin);
        SetMax(newMax);
    }

    public bool IsValid() => _range.IsValid();

    public virtual void SetValue(T newValue) => Value = newValue;

    public virtual T GetValue() => Value;

    public virtual void SetMin(T newMin) => _range.Min = newMin;

    public virtual void SetMax(T newMax) => _range.Max = newMax;
}
