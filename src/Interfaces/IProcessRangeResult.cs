/*
 * Ranged process result whose minimum and maximum can be set together or separately.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IProcessRangeResult<T> : IComparableProcessResult<T>
{
    void ChangeRange(T newMin, T newMax);
    void SetMin(T newMin);
    void SetMax(T newMax);
}
