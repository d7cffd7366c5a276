/*
 * Builds a single-value result holding false, and IsValid returns the value as is, so the stored
 * false judges as a failure.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using Newtonsoft.Json;

namespace GALMEZA.Vision.Models.ProcessResults;

public class FailProcessResult : ProcessSingleResult<bool>
{
    public FailProcessResult(ProcessType processType, Image<Bgr,byte> image, IEnumerable<VisionObject> objects = null, string details = null)
        : base(processType, image, false, objects, details)
    {
        
    }

    protected override bool IsValid(bool value)
    {
        return value;
    }
}
