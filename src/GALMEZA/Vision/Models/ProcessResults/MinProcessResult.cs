/*
 * Judges one measured value against a lower bound: it passes when the value reaches the minimum,
 * or only when it is strictly above it if IsInclusive is false. The inherited Judge and
 * DetailedJudge call IsValid on the stored value.
 */
using System;
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public class MinProcessResult<TValue>: ProcessSingleResult<TValue>
    where TValue : struct, IComparable<TValue>
{
    public TValue MinValue { get; }
    public bool IsInclusive { get; }

    public MinProcessResult(
        ProcessType processType,
        Image<Bgr, byte> image,
        TValue minValue,
        TValue value,
        bool isInclusive = true,
        IEnumerable<VisionObject>? objects = null,
        string? details = null)
        : base(processType, image, value, objects, details)
    {
        MinValue = minValue;
        IsInclusive = isInclusive;
    }

    /// <summary>
    /// Example with MinValue 5: a value of 5 gives CompareTo 0, so it passes when inclusive and
    /// fails when exclusive.
    /// </summary>
    protected override bool IsValid(TValue value)
    {
        if (!IsInclusive)
            return value.CompareTo(MinValue) > 0;

        return value.CompareTo(MinValue) >= 0;
    }
}
