/*
 * Common base for vision step results: it holds the processed image, a set of VisionObjects,
 * detail text and the process type, and leaves the judgement type and both judge methods to
 * subclasses. GetTransportableResult combines DetailedJudge with the presentable data, which lists
 * the subclass's non-shape sets first and then one set per object. The context judge overloads
 * ignore the context unless a subclass overrides them.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Core.Interfaces;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public abstract class ProcessResultBase : IProcessResult
{
    public abstract JudgementType JudgeType { get; }
    public abstract bool Judge();
    public abstract VisionJudgeResult DetailedJudge();

    [JsonIgnore]
    public Image<Bgr, byte> Image { get; private set; }

    [JsonIgnore]
    public Bitmap Bitmap => Image.AsBitmap();

    /// <summary>
    /// Because this is a HashSet, duplicate objects collapse to one entry under VisionObject's
    /// equality.
    /// </summary>
    public HashSet<VisionObject> Objects { get; }

    [JsonIgnore]
    ICollection<VisionObject> IProcessResult.Objects => Objects;

    public string Details { get; protected set; }

    public ProcessType ProcessType { get; }

    public ProcessResultBase(ProcessType processType, Image<Bgr, byte> image, IEnumerable<VisionObject> objects = null, string details = null)
    {
        // Enum.IsDefined rejects numeric values with no named member, such as an integer cast
        // outside the enum.
        if(!Enum.IsDefined(processType))
            throw new ArgumentOutOfRangeException(nameof(processType), $"Process type '{processType}' not defined.");
        Image = image ?? throw new ArgumentNullException(nameof(image));

        Details = details ?? string.Empty;
        ProcessType = processType;

        Objects = objects?.ToHashSet() ?? new();
    }

    public void SetNewObjectSet(IEnumerable<VisionObject> newObjectSet)
    {
        if(newObjectSet is null) throw new ArgumentNullException(nameof(newObjectSet));
        // Clearing first means the set afterwards holds only the new objects, each added through
        // the same de-duplication as MergeWithObjectSet.
        Objects.Clear();
        MergeWithObjectSet(newObjectSet);
    }

    public void MergeWithObjectSet(IEnumerable<VisionObject> newObjectSet)
    {
        if(newObjectSet is null) throw new ArgumentNullException(nameof(newObjectSet));
        foreach(VisionObject obj in newObjectSet)
        {
            Objects.Add(obj);
        }
    }

    public virtual bool Judge(object context)
    {
        return Judge();
    }

    public virtual VisionJudgeResult DetailedJudge(object context)
    {
        return DetailedJudge();
    }

    /// <summary>
    /// DetailedJudge runs on each call, so the subclass's current state decides the judgement that
    /// is sent.
    /// </summary>
    public TransportableVisionStepResult GetTransportableResult()
    {
        return new TransportableVisionStepResult(ProcessType, JudgeType, DetailedJudge(), GetTransportableObjectResults());
    }

    protected virtual List<TransportableVisionObjectResult> GetTransportableObjectResults()
    {
        return GetPresentableData()
            .Select(d => new TransportableVisionObjectResult(d))
            .ToList();
    }

    public void ReplaceImage(Image<Bgr, byte> image)
    {
        Image = image ?? throw new ArgumentNullException(nameof(image));
    }

    public IEnumerable<RowColumnValueSet> GetPresentableData()
    {
        var results = new List<RowColumnValueSet>();
        var nonShapeData = GetNonShapePresentableData();
        // A null or empty non-shape sequence adds nothing, so the list may hold only object sets
        // or be empty.
        if(nonShapeData is not null && nonShapeData.Any())
        {
            results.AddRange(nonShapeData);
        }

        if(Objects is not null && Objects.Any())
        {
            foreach(var item in Objects)
            {
                results.Add(item.GetColumnizableValues());
            }
        }
        return results;
    }

    public virtual IEnumerable<RowColumnValueSet> GetNonShapePresentableData()
    {
        return Enumerable.Empty<RowColumnValueSet>();
    }
}
