namespace GALMEZA.Vision.Models;

/// <summary>
/// Serializable summary of one inspection step: its type, verdict and table rows.
/// </summary>
public class TransportableVisionStepResult
{
    /// <summary>The process that produced the result.</summary>
    public ProcessType ProcessType { get; }

    /// <summary>The kind of value that was judged.</summary>
    public JudgementType JudgeType { get; }

    /// <summary>The verdict with its details.</summary>
    public VisionJudgeResult JudgeResult { get; }

    /// <summary>The presentable rows of the result.</summary>
    public List<TransportableVisionObjectResult> ObjectResults { get; }

    /// <summary>
    /// Creates the summary of a step.
    /// </summary>
    public TransportableVisionStepResult(ProcessType processType, JudgementType judgeType,
        VisionJudgeResult judgeResult, List<TransportableVisionObjectResult> objectResults)
    {
        ProcessType = processType;
        JudgeType = judgeType;
        JudgeResult = judgeResult;
        ObjectResults = objectResults;
    }
}
