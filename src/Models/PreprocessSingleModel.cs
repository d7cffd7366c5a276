/*
 * Builds a preprocessing step model from a database entity, from a type and raw values, or from
 * another model, holding the step type and its parameter values. Clone goes through the copy
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Extensions;

namespace GALMEZA.Vision.Core.Models;

public class PreprocessSingleModel : IPreprocessModel, ICloneable
{
    public PreprocessType PreprocessType { get; }

    public IReadOnlyList<PreprocessParamValue> PreprocessParamValues { get; }

    public PreprocessSingleModel(Preprocess preprocess)
    {
        if (preprocess is null)
        {
            throw new ArgumentNullException(nameof(preprocess));
        }
        
        PreprocessType = preprocess.PreprocessMethod.Type;
        
        // Checked before sorting because the sort below reads Position through the null-forgiving
        // operator, so a missing parameter would otherwise fail inside OrderBy with a less clear
        // exception.
        if (preprocess.PreprocessParamValues.Any(p => p.PreprocessParameter == null)) {
            throw new InvalidOperationException("At least one parameter value does not have a preprocess parameter model assigned.");
        }
        
        // Sorts by Position ascending, so values at positions 2, 0, 1 come out as 0, 1, 2.
        PreprocessParamValues = preprocess.PreprocessParamValues.OrderBy(p => p.PreprocessParameter!.Position).ToList();
    }

    public PreprocessSingleModel(PreprocessType preprocessType, IEnumerable<PreprocessParamValue> parameters)
    {
        if (parameters is null)
        {
            throw new ArgumentNullException(nameof(parameters));
        }

        PreprocessType = preprocessType;
        // Keeps the caller's order; unlike the entity constructor, nothing is sorted or checked
        // here.
        PreprocessParamValues = parameters.ToList();
    }
    
    public PreprocessSingleModel(IPreprocessModel basedOn)
    {
        if (basedOn is null)
        {
            throw new ArgumentNullException(nameof(basedOn));
        }

        PreprocessType = basedOn.PreprocessType;
        PreprocessParamValues = basedOn.PreprocessParamValues.GetCopy().ToList();
    }

    public object Clone() => new PreprocessSingleModel(this);

}
