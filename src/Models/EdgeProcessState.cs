/*
 * Internal edge-processing state: Flat is zero and InCurve is one.
 */
namespace GALMEZA.Vision.Core.Models;


internal enum EdgeProcessState : int
{
    Flat = 0,
    InCurve = 1 << 0,
}
