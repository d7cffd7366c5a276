// A replacement for Emgu.CV built on OpenCvSharp.
using Emgu.Util;

namespace Emgu.CV.Stitching;

/// <summary>
/// Base of the warpers that project the images of a panorama onto a surface.
/// </summary>
public abstract class WarperCreator : DisposableObject
{
}
