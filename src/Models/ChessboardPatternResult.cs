using System.Drawing;
using GALMEZA.Vision.Core.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// The inner corners of a chessboard found in one image.
/// </summary>
/// <param name="imageSize">Size of the image the corners were found in.</param>
/// <param name="boardSize">Squares per row and column (one more than the inner corners).</param>
/// <param name="corners">The corners, in the detector's order.</param>
public class ChessboardPatternResult(Size imageSize, Size boardSize, List<PointF> corners) : IChessboardPatternResult
{
    /// <inheritdoc />
    public Size ImageSize { get; } = imageSize;

    /// <inheritdoc />
    public Size BoardSize { get; } = boardSize;

    /// <inheritdoc />
    public IReadOnlyList<PointF> Corners { get; } = corners;
}
