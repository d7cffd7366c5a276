/*
 * Text recognition result that reuses the string comparison of ProcessStringResult and adds a
 * table view of its data. GetNonShapePresentableData returns one non-indexable set named Text,
 * which holds the expected text, the recognized value and the regex flag.
 */
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.CommonModels.Columnizable;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public class ProcessTextRecognitionResult : ProcessStringResult
{
    /// <summary>
    /// The arguments go unchanged to the base class, which removes CRLF pairs from the expected
    /// value before storing it.
    /// </summary>
    public ProcessTextRecognitionResult(ProcessType processType,
        Image<Bgr, byte>? image,
        string value,
        string expectedValue,
        bool useRegex,
        IEnumerable<VisionObject>? objects = null,
        string? details = null) : base(processType, image, value, expectedValue, useRegex, objects, details)
    {
    }
    public override IEnumerable<RowColumnValueSet> GetNonShapePresentableData()
    {
        return new List<RowColumnValueSet>
        {
            RowColumnValueSet.GetNonIndexableSet("Text", new List<RowColumnValue>
            {
                new("Expected", Expected),
                new("Value", Value),
                new("UseRegex", UseRegex),
            })
        };
    }
}
