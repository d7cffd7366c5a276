// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Features2D;

/// <summary>
/// The AKAZE keypoint detector and descriptor extractor (OpenCvSharp.AKAZE).
/// </summary>
public class AKAZE : Feature2D
{
    /// <summary>
    /// Type of the descriptor AKAZE extracts (OpenCV's values).
    /// </summary>
    public enum DescriptorType
    {
        /// <summary>KAZE float descriptor, without orientation.</summary>
        KazeUpright = 2,
        /// <summary>KAZE float descriptor, rotation invariant.</summary>
        Kaze = 3,
        /// <summary>Modified local difference binary descriptor, without orientation.</summary>
        MldbUpright = 4,
        /// <summary>Modified local difference binary descriptor, rotation invariant.</summary>
        Mldb = 5,
    }

    /// <summary>
    /// Creates an AKAZE detector: the descriptor type, its size in bits (0: full) and channels (1 to 3), the detector
    /// response threshold, the octaves, the sublevels per octave and the diffusivity of the scale space.
    /// </summary>
    public AKAZE(DescriptorType descriptorType, int descriptorSize = 0, int descriptorChannels = 3, float threshold = 0.001f,
        int nOctaves = 4, int nOctaveLayers = 4, KAZE.Diffusivity diffusivity = KAZE.Diffusivity.PmG2)
        : base(OpenCvSharp.AKAZE.Create((OpenCvSharp.AKAZEDescriptorType)descriptorType, descriptorSize, descriptorChannels, threshold,
            nOctaves, nOctaveLayers, (OpenCvSharp.KAZEDiffusivityType)diffusivity))
    {
    }
}
