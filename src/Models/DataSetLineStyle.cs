/*
 * Line styles for data sets, with None as zero.
 */
namespace GALMEZA.Vision.Core.Models;
public enum DataSetLineStyle : int
{
    None,
    Solid,
    Dotted,
    Dashed,
    DenselyDashed
}
