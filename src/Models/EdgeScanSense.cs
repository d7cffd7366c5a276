/*
 * Scan sense, with Forward as zero and Backward as one.
 */
namespace GALMEZA.Vision.Core.Models;

public enum EdgeScanSense : int
{
    Forward = 0,
    Backward = 1
}
