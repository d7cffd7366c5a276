/*
 * Nine label positions, ordered row by row from upper left to lower right and valued 0 to 8.
 */
namespace GALMEZA.Vision.Core.Models;
public enum DataSetLabelAlignment : int
{
    UpperLeft,
    UpperCenter,
    UpperRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    LowerLeft,
    LowerCenter,
    LowerRight,
}
