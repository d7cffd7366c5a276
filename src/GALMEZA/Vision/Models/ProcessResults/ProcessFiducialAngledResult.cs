/*
 * Wraps a FiducialAngledResultData as a single-value result that judges valid only when the data
 * exists and reports a valid match. The MatchInfo, Rotation and Offset accessors fall back to
 * null, 0 and Point.Empty when no data is held, and the detail text is built from them.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Models;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public class ProcessFiducialAngledResult : ProcessSingleResult<FiducialAngledResultData>
{
    public override JudgementType JudgeType => JudgementType.FiducialAngled;
    public TemplateMatchInfo MatchInfo => Value?.MatchInfo;
    /// <summary>
    /// A missing value and a real rotation of 0 look the same here.
    /// </summary>
    public int Rotation => Value?.Rotation ?? 0;
    public Point Offset => Value?.Offset ?? Point.Empty;

    public ProcessFiducialAngledResult(ProcessType processType, Image<Bgr, byte> image, FiducialAngledResultData value,
        IEnumerable<VisionObject> objects = null, string details = null)
        : base(processType, image, value, objects, details)
    {
        
    }

    protected override bool IsValid(FiducialAngledResultData value)
    {
        return value is not null && value.IsValidMatch;
    }

    public override VisionJudgeResult DetailedJudge()
    {
        return new VisionJudgeResult(Judge(), GetJudgeDetails(), Value);
    }

    /// <summary>
    /// Value is read through the null-safe accessors above, so this also works with no data present.
    /// </summary>
    private string GetJudgeDetails()
    {
        return $"Valid match: {Value?.IsValidMatch ?? false}, Rotation: {Rotation}, Offset: {Offset.X},{Offset.Y}";
    }
}
