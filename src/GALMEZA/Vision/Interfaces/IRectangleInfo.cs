using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Interfaces;

/// <summary>
/// The shape of a rectangular vision object.
/// </summary>
public interface IRectangleInfo : IShapeInfo
{
}
