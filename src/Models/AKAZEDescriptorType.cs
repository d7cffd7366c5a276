/*
 * Descriptor choices numbered 2 to 5, so zero matches no member.
 */
namespace GALMEZA.Vision.Core.Models;

public enum AKAZEDescriptorType : int
{
    KazeUpright = 2,
    Kaze = 3,
    MldbUpright = 4,
    Mldb = 5
}
