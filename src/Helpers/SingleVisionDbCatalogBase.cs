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
    where TPmethod : class
    where TPparam : ParameterBase
    where TPparamVal : class
    where TPmethodType : struct, Enum
{
    /// <summary>
    /// Fills the catalogues from the static registry and brings the database up to date with them:
    /// a method of each type in <see cref="MethodTypes"/> that the database lacks is created with all
    /// its parameters; a stored method gets the parameters the catalogue has and it lacks, every
    /// stored process of it gets a value for them, and the update rules carry older values over (the older
    /// parameters they read then go).
    /// </summary>
    protected SingleVisionDbCatalogBase()
    {
        MethodParamCatalog = GetMethodParamCatalogStatic();
        MethodParamUpdateCatalog = GetMethodParamUpdateCatalogStatic()
            .GroupBy(r => (TPmethodType)r.Key.MethodType)
            .ToDictionary(g => g.Key, g => g.ToList());

        using var context = new VDatabaseService();
        // The type of a stored method is read through the context, as both method entities name it "Type".
        var storedMethods = context.Set<TPmethod>().ToList();
        foreach (var methodType in MethodTypes)
        {
            var catalog = MethodParamCatalog[methodType];
            var method = storedMethods.FirstOrDefault(m => methodType.Equals(context.Entry(m).Property("Type").CurrentValue));
            if (method is null)
            {
                CreateNewParametersInCtx(context, CreateMethodInCtx(context, methodType), catalog.ToList()).ToList();
                continue;
            }

            LoadMethodParametersFromCtx(context, method);
            var storedParams = GetParametersFromMethod(method);
            var missing = catalog.Where(p => storedParams.All(sp => sp.Name != p.Name)).ToList();
            if (missing.Count == 0) continue;

            var created = CreateNewParametersInCtx(context, method, missing).ToList();
            // Saved first so that the new parameters have their keys, by which their values are found.
            context.SaveChanges();
            EnsureCommonParametersConsistencyInCtx(context, method, created);
            context.SaveChanges();
            if (MethodParamUpdateCatalog.TryGetValue(methodType, out var requests))
                ApplyUpdateRequests(context, method, created, requests, catalog);
        }

        context.SaveChanges();
    }

    /// <summary>
    /// Runs the update rules whose new parameter was just added: for each stored process, the value of
    /// the source parameter (old or current, by name among the method's stored parameters) becomes the
    /// value of the new one, through the rule's converter when it has one. Then an old parameter whose values
    /// were carried over and that the catalogue no longer holds goes from the method, with its stored values.
    /// </summary>
    private void ApplyUpdateRequests(VDatabaseService context, TPmethod method, List<TPparam> created, List<RequestUpdateData> requests,
        IReadOnlyCollection<ParameterBase> catalog)
    {
        var storedParams = GetParametersFromMethod(method);
        var carriedOver = new HashSet<TPparam>();
        foreach (var request in requests)
        {
            var destParam = created.FirstOrDefault(p => p.Name == request.DestValue.DestParamName);
            var sourceParam = storedParams.FirstOrDefault(p => p.Name == request.DestValue.SourceParamName);
            if (destParam is null || sourceParam is null) continue;

            LoadParamValuesFromCtx(context, sourceParam);
            LoadParamValuesFromCtx(context, destParam);
            if (request.DestValue.SourceType == ParamValueSourceType.OldValue) carriedOver.Add(sourceParam);
            var sourceValues = GetParameterValuesFromMethodParam(sourceParam).ToDictionary(GenerateParamValueKey);
            foreach (var destValue in GetParameterValuesFromMethodParam(destParam))
            {
                if (!sourceValues.TryGetValue(GenerateParamValueKey(destValue), out var sourceValue)) continue;

                var source = context.Entry(sourceValue).Property<string>("Value").CurrentValue;
                var dest = context.Entry(destValue).Property<string>("Value");
                dest.CurrentValue = request.DestValue.Converter is null
                    ? source
                    : ParameterBase.ConvertParamValueToString(request.DestValue.Converter(source, dest.CurrentValue), destParam.DataType);
            }
        }

        foreach (var oldParam in carriedOver.Where(p => catalog.All(c => c.Name != p.Name)))
        {
            context.RemoveRange(GetParameterValuesFromMethodParam(oldParam));
            context.Remove(oldParam);
        }
    }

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
