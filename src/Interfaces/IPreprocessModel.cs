/*
 * Cloneable preprocess step: its type and a read-only list of parameter values.
 */
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IPreprocessModel : ICloneable
{
    public PreprocessType PreprocessType { get; }
    public IReadOnlyList<PreprocessParamValue> PreprocessParamValues { get; }
}
