/*
 * Process result whose TObj value can be read and replaced.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IComparableProcessResult<TObj> : IProcessResult
{
    void SetValue(TObj newValue);
    TObj GetValue();
}
