using System.Drawing;
using Emgu.CV;
using GALMEZA.Vision.Core.Managers;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// A region of interest's resulting bitmap with the mask that was applied to it.
/// </summary>
public interface ICroppedRoiModel
{
    Bitmap Bitmap { get; }
    RoiMaskManager AppliedMask { get; }
}

/// <summary>
/// Constraints mirror Emgu's Image&lt;TColor, TDepth&gt;, which needs a struct color and a
/// new()-able depth.
/// </summary>
public interface ICroppedRoiModel<TColor, TDepth> where TColor : struct, IColor
    where TDepth : new()
{
    Image<TColor, TDepth> Image { get; }
    Bitmap Bitmap { get; }
    RoiMaskManager AppliedMask { get; }
}
