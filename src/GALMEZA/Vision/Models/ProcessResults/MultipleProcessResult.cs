/*
 * Groups several child process results under one image and judges them together, passing only when
 * every child passes. The constructor rejects a null or empty set and any set that mixes judge
 * types. It then copies the children into a list, so judging works on that fixed list and not on
 * the caller's sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public class MultipleProcessResult : ProcessResultBase
{
    public override JudgementType JudgeType => JudgementType.Multiple;
    public IEnumerable<IProcessResult> Results { get; private set; }


    public MultipleProcessResult(
        ProcessType processType,
        Image<Bgr, byte> image,
        IEnumerable<IProcessResult> results,
        IEnumerable<VisionObject>? objects = null,
        string? details = null) : base(processType, image, objects, details)
    {
        if (results == null)
            throw new ArgumentNullException(nameof(results));

        ValidateProcessResultUniqueness(results);

        Results = results.ToList();
    }

    private static void ValidateProcessResultUniqueness(IEnumerable<IProcessResult> results)
    {
        if (!results.Any())
            throw new InvalidOperationException("Result collection is empty.");

        // Example: two Range children and one Line child give two distinct judge types, so the
        // constructor throws.
        var judgeTypeCount = results.Select(r => r.JudgeType).Distinct().Count();
        if (judgeTypeCount > 1)
            throw new ArgumentException($"More than one judge type is not allowed. Count: {judgeTypeCount}.");
    }


    public override bool Judge() => Results.All(s=>s.Judge());

    public override VisionJudgeResult DetailedJudge()
    {
        StringBuilder stringBuilder = new();

        bool isAllJudgePassed = true;
        // Judge stops at the first failing child through All. This loop visits every child, so the
        // details of all children are gathered, one per line.
        foreach (var processResult in Results) 
        {
            if(!processResult.Judge())
                isAllJudgePassed = false;
            stringBuilder.AppendLine(processResult.DetailedJudge().Details);
        }
        
        return new VisionJudgeResult(isAllJudgePassed, stringBuilder.ToString(), null);
    }
}
