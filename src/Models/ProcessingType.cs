/*
 * Three processing modes; None is value 0, so an unset value means None.
 */
namespace GALMEZA.Vision.Core.Models
{
    public enum ProcessingType
    {
        None, 
        Process, 
        Preprocess
    }
}
