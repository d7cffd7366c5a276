/*
 * Base for results that carry one value and pass or fail through a subclass's IsValid check on
 * that value. The context overloads ignore their argument and call the plain judge methods.
 * DetailedJudge reports the stored Details together with the value.
 */
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public abstract class ProcessSingleResult<T> : ProcessResultBase
{
    /// <summary>
    /// Subclasses that do not override this report Line as their judge type.
    /// </summary>
    public override JudgementType JudgeType => JudgementType.Line;

    public virtual T Value { get; }

    public ProcessSingleResult(
        ProcessType processType,
        Image<Bgr, byte> image,
        T value,
        IEnumerable<VisionObject>? objects = null,
        string? details = null)
        : base(processType, image, objects, details)
    {
        Value = value;
    }

    public override bool Judge() => IsValid(Value);

    public override bool Judge(object context) => Judge();
    public override VisionJudgeResult DetailedJudge() => new(Judge(), Details, Value);

    public override VisionJudgeResult DetailedJudge(object context) => DetailedJudge();
    protected abstract bool IsValid(T value);
}
