using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Interface definition of a box resizing model
/// </summary>
public interface IBoxResizeModel
{
    /// <summary>
    /// If the resize should act evenly on the entire set
    /// </summary>
    bool Evenly { get; }

    /// <summary>
    /// The item being resized within the container
    /// </summary>
    IBox ResizeableItem { get; }

    /// <summary>
    /// The X axis resizing type
    /// </summary>
    RectangularXResizeType XType { get; }

    /// <summary>
    /// The Y axis resizing type
    /// </summary>
    RectangularYResizeType YType { get; }
}
