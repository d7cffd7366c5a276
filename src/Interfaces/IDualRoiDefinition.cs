/*
 * Region definition made of an internal and an external search zone, each itself a region
 * definition.
 */
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IDualRoiDefinition : IRoiDefinition
{
    IRoiDefinition GetInternalSearchZone();
    IRoiDefinition GetExternalSearchZone();
}
