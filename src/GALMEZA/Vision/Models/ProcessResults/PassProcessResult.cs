/*
 * Single result whose value is fixed to true, so Judge passes for every instance because IsValid
 * returns the stored flag.
 */
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Models.ProcessResults;

public class PassProcessResult : ProcessSingleResult<bool>
{
    public PassProcessResult(
        ProcessType processType,
        Image<Bgr, byte> image,
        IEnumerable<VisionObject>? objects = null,
        string? details = null)
        : base(processType, image, true, objects, details)
    {
    }
    protected override bool IsValid(bool value) => value;
}
