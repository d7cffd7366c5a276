// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Structure;

namespace Emgu.CV;

/// <summary>
/// A pixel colour type (Bgr, Gray, Hsv, Hls): its channel count and its values as a scalar.
/// </summary>
public interface IColor
{
    /// <summary>Number of channels.</summary>
    int Dimension { get; }

    /// <summary>The channel values.</summary>
    MCvScalar MCvScalar { get; set; }
}
