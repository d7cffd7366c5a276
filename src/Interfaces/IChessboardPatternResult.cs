/*
 * Chessboard pattern result: board size, corner points and image size.
 */
using System.Drawing;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IChessboardPatternResult
{
    Size BoardSize { get; }
    IReadOnlyList<PointF> Corners { get; }
    Size ImageSize { get; }
}
