/*
 * Byte-backed edge detection choices: horizontal or vertical lines, Sobel, Laplacian or Canny.
 */
namespace GALMEZA.Vision.Core.Models;


public enum EdgeDetectionOperation : byte
{
    HorizontalLines,
    VerticalLines,
    Sobel,
    Laplacian,
    Canny
}
