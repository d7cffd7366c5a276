/*
 * Produces a shallow copy and can take an explicit region, which defaults to null.
 */
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IPreprocessShallowCloneable
{
    object GetShallowCopy(RoiData explicitRoi = null);
}
