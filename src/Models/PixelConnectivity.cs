/*
 * Two pixel connectivity options; Connectivity4 is value 0 and the default.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum PixelConnectivity
    {
        Connectivity4,
        Connectivity8
    }
}
