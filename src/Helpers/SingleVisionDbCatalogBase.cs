using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.DB.Services;

namespace GALMEZA.Vision.Core.Helpers;

/// <summary>
/// Base of a catalogue of method types kept in the vision database: each method type has a list of
/// parameter definitions, whose values are stored per process. A subclass binds the entity types
/// of one kind of method (preprocess or process) and supplies the database steps.
/// </summary>
/// <typeparam name="TPmethod">Method entity.</typeparam>
/// <typeparam name="TPparam">Parameter entity of a method.</typeparam>
/// <typeparam name="TPparamVal">Stored value of a parameter.</typeparam>
/// <typeparam name="TPmethodType">Enum of the method types.</typeparam>
public abstract class SingleVisionDbCatalogBase<TPmethod, TPparam, TPparamVal, TPmethodType>
    where TPmethodType : struct, Enum
{
    /// <summary>Method types the catalogue offers.</summary>
    public abstract IEnumerable<TPmethodType> MethodTypes { get; }

    /// <summary>Parameter definitions of each method type.</summary>
    protected abstract Dictionary<TPmethodType, IReadOnlyCollection<ParameterBase>> MethodParamCatalog { get; init; }

    /// <summary>Rules that carry values saved under an older parameter layout into the current one, per method type.</summary>
    protected abstract Dictionary<TPmethodType, List<RequestUpdateData>> MethodParamUpdateCatalog { get; init; }

    /// <summary>Parameter definitions of each method type, built from the static registry.</summary>
    protected abstract Dictionary<TPmethodType, IReadOnlyCollection<ParameterBase>> GetMethodParamCatalogStatic();

    /// <summary>Update rules of the static registry.</summary>
    protected abstract IEnumerable<RequestUpdateData> GetMethodParamUpdateCatalogStatic();

    /// <summary>Parameters of a method entity.</summary>
    protected abstract ICollection<TPparam> GetParametersFromMethod(TPmethod method);

    /// <summary>Stored values of a parameter entity.</summary>
    protected abstract ICollection<TPparamVal> GetParameterValuesFromMethodParam(TPparam methodParam);

    /// <summary>Key that tells apart the values of one parameter (the owner of each value).</summary>
    protected abstract int GenerateParamValueKey(TPparamVal parameter);

    /// <summary>Loads the parameters of a method from the database.</summary>
    protected abstract void LoadMethodParametersFromCtx(VDatabaseService context, TPmethod pMethod);

    /// <summary>Loads the stored values of a parameter from the database.</summary>
    protected abstract void LoadParamValuesFromCtx(VDatabaseService context, TPparam parameter);

    /// <summary>Creates the method entity of a type in the database.</summary>
    protected abstract TPmethod CreateMethodInCtx(VDatabaseService context, TPmethodType pmethodType);

    /// <summary>Creates parameter entities of a method from their definitions.</summary>
    protected abstract IEnumerable<TPparam> CreateNewParametersInCtx(VDatabaseService context, TPmethod pMethod, List<ParameterBase> paramsToUpload);

    /// <summary>Gives the stored processes of a method values for the parameters being uploaded.</summary>
    protected abstract void EnsureCommonParametersConsistencyInCtx(VDatabaseService context, TPmethod pMethod, List<TPparam> paramsToUpload);
}
