/*
 * Result of one vision process: judgement and process types, vision objects, details, and an image
 * held both as a Bitmap and as a Bgr Emgu image. The object set can be replaced or merged. Judge
 * and DetailedJudge come with and without a context, and the result converts to a transportable
 * form or to presentable rows.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IProcessResult
{
    JudgementType JudgeType { get; }
    ProcessType ProcessType { get; }
    ICollection<VisionObject> Objects { get; }
    string Details { get; }
    Bitmap Bitmap { get; }
    Image<Bgr, byte> Image { get; }
    void ReplaceImage(Image<Bgr, byte> image);
    void SetNewObjectSet(IEnumerable<VisionObject> newObjectSet);
    void MergeWithObjectSet(IEnumerable<VisionObject> newObjectSet);
    bool Judge();
    bool Judge(object context);
    VisionJudgeResult DetailedJudge();
    VisionJudgeResult DetailedJudge(object context);
    TransportableVisionStepResult GetTransportableResult();
    IEnumerable<RowColumnValueSet> GetPresentableData();
}
