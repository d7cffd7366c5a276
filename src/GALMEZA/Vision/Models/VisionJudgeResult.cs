namespace GALMEZA.Vision.Models;

/// <summary>
/// The verdict of a process result, with a readable explanation and the judged value.
/// </summary>
public class VisionJudgeResult
{
    /// <summary>True when the inspection passed.</summary>
    public bool Result { get; }

    /// <summary>Readable explanation of the verdict.</summary>
    public string Details { get; }

    /// <summary>The judged value (a number, a range result, a text, ...), or null.</summary>
    public object Data { get; set; }

    /// <summary>
    /// Creates a verdict with its explanation and, optionally, the judged value.
    /// </summary>
    public VisionJudgeResult(bool result, string details, object data = null)
    {
        Result = result;
        Details = details;
        Data = data;
    }
}
