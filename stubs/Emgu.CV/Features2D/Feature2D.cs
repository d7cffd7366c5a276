// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.CV.Util;
using Emgu.Util;

namespace Emgu.CV.Features2D;

/// <summary>
/// Base of the keypoint detectors and descriptor extractors: holds the OpenCvSharp algorithm.
/// </summary>
public abstract class Feature2D : DisposableObject
{
    /// <summary>Initialises the detector around its OpenCvSharp algorithm.</summary>
    private protected Feature2D(OpenCvSharp.Feature2D feature2D)
    {
        CvFeature2D = feature2D;
    }

    /// <summary>The OpenCvSharp algorithm behind this detector.</summary>
    internal OpenCvSharp.Feature2D CvFeature2D { get; }

    /// <summary>
    /// Finds the keypoints of <paramref name="image"/> (where <paramref name="mask"/>, if given, is not zero) into
    /// <paramref name="keyPoints"/> and writes one descriptor row per keypoint into <paramref name="descriptors"/>.
    /// OpenCvSharp cannot take keypoints in, so <paramref name="useProvidedKeyPoints"/> must be false.
    /// </summary>
    public void DetectAndCompute(IInputArray image, IInputArray mask, VectorOfKeyPoint keyPoints, IOutputArray descriptors, bool useProvidedKeyPoints)
    {
        if (useProvidedKeyPoints)
            throw new NotSupportedException("OpenCvSharp cannot compute descriptors of given keypoints here.");
        CvFeature2D.DetectAndCompute(image.GetInputArray(), mask?.GetInputArray(), out OpenCvSharp.KeyPoint[] found, descriptors.GetOutputArray());
        keyPoints.CvKeyPoints = found;
    }

    /// <inheritdoc/>
    protected override void DisposeObject() => CvFeature2D.Dispose();
}
