/*
 * Describes one preprocess step by its type and parameter values; it can be cloned.
 */
using GALMEZA.Vision.DB;
using System;
using System.Collections.Generic;

namespace GALMEZA.Vision.Core.Interfaces
{
    public interface IPreprocessSingleModel : ICloneable
    {
        PreprocessType PreprocessType { get; }
        IEnumerable<PreprocessParamValue> Parameters { get; }
    }
}
