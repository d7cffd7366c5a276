using Emgu.CV;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// An image together with the ROI it was cut from (null when it is the whole image).
/// </summary>
/// <param name="Roi">ROI the image belongs to, or null for the whole image.</param>
/// <param name="Image">The image.</param>
public record ImageRoiModel<TColor, TDepth>(IRoiDefinition Roi, Image<TColor, TDepth> Image)
    where TColor : struct, IColor
    where TDepth : new();
