// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV.Stitching;

/// <summary>
/// Projects the images of a panorama onto a sphere. OpenCvSharp has no warper objects: this is the
/// warper that <see cref="Stitcher.Mode.Panorama"/> uses already, so it holds no native memory.
/// </summary>
public class SphericalWarper : DisposableObject
{
    /// <inheritdoc/>
    protected override void DisposeObject()
    {
    }
}
