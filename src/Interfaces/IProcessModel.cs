/*
 * Process model that extends the multi-preprocess model with a running step, a preprocessing
 * switch, the process type and its parameter values.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IProcessModel : IMultiPreprocessModel
{
    IKeyData RunningStep { get; }
    bool ApplyPreprocessing { get; set; }
    ProcessType ProcessType { get; set; }
    List<ProcessParamValue> ProcessParamValues { get; set; }
}
