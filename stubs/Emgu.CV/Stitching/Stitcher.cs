// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Features2D;
using Emgu.CV.Util;
using Emgu.Util;

namespace Emgu.CV.Stitching;

/// <summary>
/// OpenCV's high-level image stitcher (OpenCvSharp.Stitcher): joins overlapping images into one panorama.
/// </summary>
public class Stitcher : DisposableObject
{
    /// <summary>
    /// The scenario the stitcher is configured for.
    /// </summary>
    public enum Mode
    {
        /// <summary>Photo panoramas: images under perspective transformation, projected onto a sphere.</summary>
        Panorama = 0,
    }

    /// <summary>
    /// The outcome of <see cref="Stitch"/> (OpenCV's status codes).
    /// </summary>
    public enum Status
    {
        /// <summary>The panorama was built.</summary>
        Ok = 0,
        /// <summary>Too few images, or too few of them overlap.</summary>
        ErrNeedMoreImgs = 1,
        /// <summary>The homographies between the images could not be estimated.</summary>
        ErrHomographyEstFail = 2,
        /// <summary>The camera parameters could not be adjusted.</summary>
        ErrCameraParamsAdjustFail = 3,
    }

    private readonly OpenCvSharp.Stitcher _stitcher;

    /// <summary>Creates a stitcher with OpenCV's default pipeline for <paramref name="mode"/>.</summary>
    public Stitcher(Mode mode)
    {
        _stitcher = OpenCvSharp.Stitcher.Create((OpenCvSharp.Stitcher.Mode)mode);
    }

    /// <summary>
    /// Meant to choose the keypoint detector. OpenCvSharp offers no way to set it, so the default of the mode
    /// (ORB) stays.
    /// </summary>
    public void SetFeaturesFinder(Feature2D finder)
    {
    }

    /// <summary>
    /// Meant to choose the projection surface. OpenCvSharp offers no way to set it, so the default of the mode
    /// stays (spherical for <see cref="Mode.Panorama"/>).
    /// </summary>
    public void SetWarper(SphericalWarper warper)
    {
    }

    /// <summary>Stitches the images into <paramref name="pano"/>.</summary>
    public Status Stitch(VectorOfMat images, IOutputArray pano) => (Status)_stitcher.Stitch(images.CvMats, pano.GetOutputArray());

    /// <inheritdoc/>
    protected override void DisposeObject() => _stitcher.Dispose();
}
