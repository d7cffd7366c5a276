/*
 * Edge pitch measured either as Gap or as Center; Gap is zero.
 */
namespace GALMEZA.Vision.Core.Models;

public enum EdgePitchType : int
{
    Gap,
    Center
}
