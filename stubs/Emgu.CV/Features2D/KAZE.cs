// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.CV.Features2D;

/// <summary>
/// The KAZE detector; only its diffusivity setting is used here (AKAZE shares it).
/// </summary>
public static class KAZE
{
    /// <summary>
    /// Conductivity function of the nonlinear scale space (OpenCV's values).
    /// </summary>
    public enum Diffusivity
    {
        /// <summary>Perona-Malik g1: favours high-contrast edges.</summary>
        PmG1 = 0,
        /// <summary>Perona-Malik g2: favours wide regions.</summary>
        PmG2 = 1,
        /// <summary>Weickert: smooths inside regions, not across them.</summary>
        Weickert = 2,
        /// <summary>Charbonnier.</summary>
        Charbonnier = 3,
    }
}
