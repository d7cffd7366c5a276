/*
 * Four diffusivity choices for KAZE; PmG1 is value 0 and the default.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum KAZEDiffusivity
    {
        PmG1,
        PmG2,
        Weickert,
        Charbonnier
    }
}
