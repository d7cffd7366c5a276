using GALMEZA.CommonModels.Parameter;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace GALMEZA.Vision.DB.Services;

/// <summary>
/// The vision database (SQLite): models, processes, steps, search zones and the catalogue of
/// preprocess methods with their parameters and values. The schema is created on
/// first use.
/// </summary>
public class VDatabaseService : DbContext
{
    /// <summary>
    /// Connection string used by every new context: the environment variable GALMEZA_VISION_DB
    /// when set, otherwise the file GALMEZA.Vision.db beside the program.
    /// </summary>
    public static string ConnectionString { get; set; } =
        Environment.GetEnvironmentVariable("GALMEZA_VISION_DB")
        ?? $"Data Source={Path.Combine(AppContext.BaseDirectory, "GALMEZA.Vision.db")}";

    /// <summary>Preprocess methods of the catalogue.</summary>
    public DbSet<PreprocessMethod> PreprocessMethods { get; set; }

    /// <summary>
    /// Opens the database at <see cref="ConnectionString"/>, creating it when it does not exist.
    /// </summary>
    public VDatabaseService()
    {
        Database.EnsureCreated();
    }

    /// <inheritdoc />
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite(ConnectionString);
    }

    /// <inheritdoc />
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The catalog fields of a stored parameter are read-only properties of ParameterBase, so
        // they are mapped explicitly (through their backing fields). Its object values hold text.
        var textConverter = new ValueConverter<object, string>(v => (string)v, s => s);
        var entity = modelBuilder.Entity<PreprocessParameter>();
        foreach (var property in typeof(ParameterBase).GetProperties().Where(p => p.PropertyType != typeof(Type)))
        {
            var propertyBuilder = entity.Property(property.Name);
            if (property.PropertyType == typeof(object)) propertyBuilder.HasConversion(textConverter);
        }
    }

    /// <summary>
    /// Adds a new preprocess method of the given type, without parameters. It is written by the next SaveChanges.
    /// </summary>
    public PreprocessMethod CreatePreprocessMethod(PreprocessType type)
    {
        return PreprocessMethods.Add(new PreprocessMethod { Type = type }).Entity;
    }

    /// <summary>
    /// Adds the stored form of the given catalog parameters to a (tracked) preprocess method. They
    /// are written by the next SaveChanges.
    /// </summary>
    public IEnumerable<PreprocessParameter> CreatePreprocessParameters(PreprocessMethod method, List<ParameterBase> parameters)
    {
        var created = parameters.Select(p => new PreprocessParameter(p, method.Id)).ToList();
        created.ForEach(method.PreprocessParameters.Add);
        return created;
    }

    /// <summary>
    /// Gives every stored preprocess of the method a value (the parameter's initial value) for each
    /// of the given parameters that it has no value for yet. They are written by the next SaveChanges.
    /// </summary>
    public void EnsurePreprocessParamValues(PreprocessMethod method, List<PreprocessParameter> parameters)
    {
        Entry(method).Collection(m => m.Preprocesses).Load();
        foreach (var preprocess in method.Preprocesses)
        {
            Entry(preprocess).Collection(p => p.PreprocessParamValues).Load();
            foreach (var parameter in parameters.Where(pp => !preprocess.PreprocessParamValues.Any(v => v.PreprocessParameterId == pp.Id)))
            {
                preprocess.PreprocessParamValues.Add(new PreprocessParamValue(parameter.Id, preprocess.Id, ParameterBase.GetParameterInitialValue(parameter))
                {
                    PreprocessParameter = parameter,
                    Preprocess = preprocess
                });
            }
        }
    }

    /// <summary>
    /// The tracked entities of type <typeparamref name="T"/> that pass the filter, each with its
    /// change state and its values as loaded (taken when called).
    /// </summary>
    public IEnumerable<ElementTracker<T>> GetElementTrackerSet<T>(Func<EntityEntry<T>, bool> filter) where T : class
    {
        return ChangeTracker.Entries<T>()
            .Where(filter)
            .Select(e => new ElementTracker<T>(e.Entity, ToElementState(e.State), (T)e.OriginalValues.ToObject()))
            .ToList();
    }

    private static ElementState ToElementState(EntityState state) => state switch
    {
        EntityState.Added => ElementState.Added,
        EntityState.Modified => ElementState.Modified,
        EntityState.Deleted => ElementState.Deleted,
        _ => ElementState.Unchanged
    };
}
