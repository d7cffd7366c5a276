/*
 * Four placement sides, ordered unlike Limit, so casting between them swaps sides.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum VisualizerPlacement
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
