/*
 * Exercises the database code against a real SQLite file for each test. The constructor points the
 * static connection string of VDatabaseService at a fresh temporary file, and Dispose restores it
 * and deletes the file. Most tests write through one context, dispose it, and read back through a
 * new one, so assertions see committed rows and not tracked objects. Constructing
 * PreprocessVisionDbCatalog is what syncs the stored methods and parameters with the static
 * catalogue, so several tests construct it and throw the instance away.
 */
using System.Drawing;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Extensions;
using GALMEZA.Vision.Core.Helpers;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.Core.Utilities;
using GALMEZA.Vision.Core.Utilities.ROI;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Services;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GALMEZA.Vision.Core.Tests;

/// <summary>
/// The database side (catalogue sync, stored preprocesses, change classification, zones, names and options),
/// each test on its own SQLite file.
/// </summary>
public class DatabaseTests : IDisposable
{
    /// <summary>
    /// A new GUID ("N" format, no hyphens) per instance gives each test its own file, because xUnit
    /// builds one class instance per test.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"galmeza-vision-{Guid.NewGuid():N}.db");
    /// <summary>
    /// Field initialisers run before the constructor body, so this captures the connection string
    /// before the constructor replaces it.
    /// </summary>
    private readonly string _previous = VDatabaseService.ConnectionString;

    /// <summary>
    /// Pooling=False keeps no pooled connection holding the file open, so File.Delete in Dispose is
    /// not blocked.
    /// </summary>
    public DatabaseTests() => VDatabaseService.ConnectionString = $"Data Source={_file};Pooling=False";

    public void Dispose()
    {
        // Restored first, so other code sees the old connection string even if the delete throws.
        VDatabaseService.ConnectionString = _previous;
        // File.Delete does not throw when the file was never created, for example by a test that
        // opened no context.
        File.Delete(_file);
    }

    [Fact]
    public void Catalogue_CreatesEveryMethodWithItsParameters_AndASecondRunAddsNothing()
    {
        // Building the catalogue writes any missing methods and parameters to the new database.
        var types = new PreprocessVisionDbCatalog().MethodTypes.ToList();
        // Opens its own context on each call, so the count reflects what is stored rather than a
        // cached set.
        int CountParameters() { using var db = new VDatabaseService(); return db.Set<PreprocessParameter>().Count(); }
        var count = CountParameters();

        using (var db = new VDatabaseService())
        {
            var methods = db.PreprocessMethods.Include(m => m.PreprocessParameters).ToList();
            // Both sides are sorted, so insertion order is irrelevant, but a missing or duplicated
            // method type fails.
            Assert.Equal(types.OrderBy(t => t), methods.Select(m => m.Type).OrderBy(t => t));
            foreach (var method in methods)
                Assert.Equal(PreprocessVisionDbCatalog.MethodParamCatalogStatic[method.Type].Select(p => p.Name).Order(),
                    method.PreprocessParameters.Select(p => p.Name).Order());
        }

        // A second sync must be idempotent: the method and parameter counts below must not grow.
        _ = new PreprocessVisionDbCatalog();
        using var again = new VDatabaseService();
        Assert.Equal(types.Count, again.PreprocessMethods.Count());
        Assert.Equal(count, CountParameters());
    }

    /// <summary>
    /// A method stored with an older layout (the new parameters missing, an old one present) is brought up to date,
    /// the stored preprocess's new values come from the update rules, and an old parameter that the catalogue no longer
    /// holds goes with its values.
    /// </summary>
    [Theory]
    [InlineData(PreprocessType.Comparison, "value", "40", "Red,Green,Blue", "40")]
    [InlineData(PreprocessType.AdvancedMorphological, "isPreprocessed", "False", "applyCanny", "True")]
    [InlineData(PreprocessType.BinarizeOTSU, "threshold", "90", "useOptimalThreshold", "False")]
    public void Catalogue_CarriesStoredValuesOverToNewParameters(PreprocessType type, string source, string sourceValue,
        string newParams, string expected)
    {
        // The comma-separated newParams are the parameters the old layout lacked, for example
        // "Red,Green,Blue" for Comparison.
        var added = newParams.Split(',');
        var catalogue = PreprocessVisionDbCatalog.MethodParamCatalogStatic[type];
        // The old layout is the current catalogue minus the new parameters.
        var stored = catalogue.Where(p => !added.Contains(p.Name)).ToList();
        // When the source parameter is no longer in the catalogue, it is added as an old Double
        // parameter. After the sync, the name checks below require it and its value to be gone.
        if (stored.All(p => p.Name != source)) stored.Add(new ParameterBase(source, DataType.Double, 0d, position: 1));
        int preprocessId;
        using (var db = new VDatabaseService())
        {
            var method = db.CreatePreprocessMethod(type);
            var parameters = db.CreatePreprocessParameters(method, stored).ToList();
            // The process and its model are attached so the whole graph is inserted by the single
            // SaveChanges.
            var preprocess = new Preprocess { PreprocessMethod = method, Process = new Vprocess { Name = "P", ParentNode = new Vmodel() } };
            foreach (var p in parameters)
                preprocess.PreprocessParamValues.Add(new PreprocessParamValue(0, 0, p.Name == source ? sourceValue : ParameterBase.GetParameterInitialValue(p))
                    { PreprocessParameter = p });
            db.Add(preprocess);
            db.SaveChanges();
            // The Id is read after SaveChanges, once the database has assigned it.
            preprocessId = preprocess.Id;
        }

        // This second catalogue construction performs the upgrade being tested.
        _ = new PreprocessVisionDbCatalog();

        using var check = new VDatabaseService();
        // ToDictionary throws on a repeated name, so two values for one parameter would also fail
        // the test.
        var values = check.Set<PreprocessParamValue>().Include(v => v.PreprocessParameter).Where(v => v.PreprocessId == preprocessId)
            .ToDictionary(v => v.PreprocessParameter.Name, v => v.Value);
        // Each new parameter must take the value derived from the source, e.g. BinarizeOTSU
        // threshold "90" gives useOptimalThreshold "False".
        Assert.All(added, name => Assert.Equal(expected, values[name]));
        var names = catalogue.Select(p => p.Name).Order().ToList();
        // The value names equal the catalogue names exactly, so every new parameter got a value
        // and no obsolete one kept its value.
        Assert.Equal(names, values.Keys.Order());
        Assert.Equal(names, check.PreprocessMethods.Include(m => m.PreprocessParameters).Single(m => m.Type == type).PreprocessParameters.Select(p => p.Name).Order());
    }

    [Fact]
    public void StoredPreprocess_GivesAModelWithItsValuesInParameterOrder()
    {
        int id;
        using (var db = new VDatabaseService())
        {
            // Values are passed by parameter name; those not given keep their defaults.
            var preprocess = PreprocessVisionDbCatalog.GeneratePreprocess(PreprocessType.BinarizeOTSU, false, new() { ["threshold"] = 77, ["invert"] = true });
            preprocess.Process = new Vprocess { Name = "P", ParentNode = new Vmodel() };
            db.Add(preprocess);
            db.SaveChanges();
            id = preprocess.Id;
        }

        using var read = new VDatabaseService();
        // Both includes are needed because PreprocessSingleModel reads the method and each value's
        // parameter.
        var stored = read.Set<Preprocess>().Include(p => p.PreprocessMethod)
            .Include(p => p.PreprocessParamValues).ThenInclude(v => v.PreprocessParameter).Single(p => p.Id == id);
        var parameters = new BinarizeParameters();
        parameters.LoadFromModel(new PreprocessSingleModel(stored));

        // The stored 77 comes back typed as the byte threshold.
        Assert.Equal((byte)77, parameters.Threshold);
        Assert.True(parameters.Invert);
    }

    [Theory]
    [InlineData(2, MoveDirection.Up, "A,C,B")]
    [InlineData(0, MoveDirection.Down, "B,A,C")]
    [InlineData(0, MoveDirection.Up, "A,B,C")]
    [InlineData(2, MoveDirection.Down, "A,B,C")]
    public void MovePreprocess_SwapsPositionsWithTheNeighbour(int position, MoveDirection direction, string order)
    {
        using (var db = new VDatabaseService())
        {
            var process = new Vprocess { Name = "P", ParentNode = new Vmodel() };
            // Stores A (GrayScale), B (BinarizeOTSU) and C (Thinning) at positions 0, 1 and 2.
            foreach (var (type, i) in new[] { PreprocessType.GrayScale, PreprocessType.BinarizeOTSU, PreprocessType.Thinning }.Select((t, i) => (t, i)))
                process.Preprocesses.Add(PreprocessVisionDbCatalog.GeneratePreprocess(type, false, position: i));
            db.Add(process);
            db.SaveChanges();
        }

        using (var db = new VDatabaseService())
        {
            var process = db.Set<Vprocess>().Include(p => p.Preprocesses).Single();
            var moved = process.Preprocesses.Single(p => p.Position == position);
            var result = PreprocessUtilities.MovePreprocess(moved, process.Preprocesses, direction);
            // A move past either end returns null and leaves A,B,C unchanged. Otherwise the result
            // pairs the old and new position, e.g. position 2 Up gives (2, 1) and order A,C,B.
            Assert.Equal(order == "A,B,C" ? null : Tuple.Create(position, moved.Position), result);
            // Persists the swapped Position values of the tracked preprocesses.
            db.SaveChanges();
        }

        using var read = new VDatabaseService();
        // Reads the order back by Position from a fresh context.
        var types = read.Set<Preprocess>().Include(p => p.PreprocessMethod).OrderBy(p => p.Position).Select(p => p.PreprocessMethod.Type).ToList();
        var letters = types.Select(t => t switch { PreprocessType.GrayScale => "A", PreprocessType.BinarizeOTSU => "B", _ => "C" });
        Assert.Equal(order, string.Join(",", letters));
    }

    [Fact]
    public void Classifier_SortsTrackedProcessesIntoAddedDeletedAndRenamed()
    {
        using (var db = new VDatabaseService())
        {
            var model = new Vmodel();
            db.AddRange(new Vprocess { Name = "Kept", ParentNode = model }, new Vprocess { Name = "Old", ParentNode = model },
                new Vprocess { Name = "Gone", ParentNode = model });
            db.SaveChanges();
        }

        using var ctx = new VDatabaseService();
        var selected = ctx.Set<Vmodel>().Single();
        var processes = ctx.Set<Vprocess>().ToList();
        // The rename is a plain property change on a tracked entity, unlike the Remove and Add
        // calls that set entry states directly.
        processes.Single(p => p.Name == "Old").Name = "New";
        ctx.Remove(processes.Single(p => p.Name == "Gone"));
        // Linked by VmodelId rather than by navigation, so the new process belongs to the selected
        // model only through the key.
        ctx.Add(new Vprocess { Name = "Added", VmodelId = selected.Id });
        // Runs change detection so the rename is recorded in the tracker entries before the
        // classifier reads them.
        ctx.ChangeTracker.DetectChanges();

        var classifier = new VisionTreeNodeClassifier(ctx, selected);

        Assert.Equal("Added", Assert.Single(classifier.AddedNodes).Name);
        var renamed = Assert.Single(classifier.RenamedNodes);
        // The renamed node carries the entity, already holding the new name, together with the
        // name it had before.
        Assert.Equal(("New", "Old"), (renamed.Model.Name, renamed.OldName));
        Assert.Equal("Gone", Assert.Single(classifier.DeletedNodes).OldName);
        Assert.Empty(classifier.ImageModifiedNodes);
    }

    [Fact]
    public void DeleteOutOfBoundsZones_RemovesStoredZonesOutsideTheLimit()
    {
        // Builds a one-coordinate rectangle zone whose X and Y are set per call and whose sizes
        // are fixed at 50.
        static SearchZone Zone(int x, int y) => new()
        {
            ShapeType = ShapeType.Rectangle,
            Coordinates = { new Coordinate { X = x, Y = y, R1 = 50, R2 = 50, ThetaStart = 0 } }
        };
        using (var db = new VDatabaseService())
        {
            db.Add(new Vstep { Process = new Vprocess { Name = "P", ParentNode = new Vmodel() }, SearchZones = { Zone(10, 10), Zone(180, 20) } });
            db.SaveChanges();
        }

        using (var db = new VDatabaseService())
        {
            var step = db.Set<Vstep>().Include(s => s.SearchZones).ThenInclude(z => z.Coordinates).Single();
            // Against the 200 x 200 box, only the zone at x=180 is expected to be removed and
            // returned.
            var removed = ROIUtilities.DeleteOutOFBoundsZones(step, new BoundingBox(new Rectangle(0, 0, 200, 200)));
            Assert.Equal(180, Assert.Single(removed).Coordinates.Single().X);
            // Saving deletes the removed zone from the database, as the read below shows.
            db.SaveChanges();
        }

        using var read = new VDatabaseService();
        Assert.Equal(10, read.Set<SearchZone>().Include(z => z.Coordinates).Single().Coordinates.Single().X);
    }

    [Fact]
    public void NamesAndDescriptions_OfEveryRegisteredType_MatchTheRegistry()
    {
        foreach (var type in PreprocessVisionDbCatalog.MethodParamCatalogStatic.Keys)
        {
            var method = new PreprocessMethod { Type = type };
            // Each preprocess type's name and description must come from the catalogue's
            // presentable text.
            Assert.Equal((PreprocessVisionDbCatalog.GetPresentableProcessName(type), PreprocessVisionDbCatalog.GetPresentableProcessDescription(type)),
                (method.GetName(), method.GetDescription()));
        }

        // Runs over every ProcessType member, so a process type added without catalogue settings
        // fails here.
        foreach (var type in Enum.GetValues<Vision.Models.ProcessType>())
        {
            var method = new ProcessMethod { Type = type };
            var settings = ProcessVisionDbCatalog.GetProcessModel(type).Settings;
            Assert.Equal((settings.PresentableName, settings.PresentableDescription), (method.GetName(), method.GetDescription()));
        }
    }

    [Fact]
    public void StoredEnumParameters_GetOneOptionPerMember_FromTheResources()
    {
        // Syncs the catalogue so the stored Comparison and Denoise parameters exist.
        _ = new PreprocessVisionDbCatalog();
        using var db = new VDatabaseService();
        PreprocessParameter Stored(PreprocessType type, string name) =>
            db.PreprocessMethods.Include(m => m.PreprocessParameters).Single(m => m.Type == type).PreprocessParameters.Single(p => p.Name == name);
        var operation = Stored(PreprocessType.Comparison, "operation");
        var intensity = Stored(PreprocessType.Denoise, "intensity");

        // A true result means options were filled from the enum.
        Assert.True(VisionParameterEnumCatalogHelper.FillParameterEnumOptions(operation));
        Assert.True(VisionParameterEnumCatalogHelper.FillParameterEnumOptions(intensity));
        // Options follow the enum member order, each with its resource text.
        Assert.Equal(new[] { DB.Properties.Resource.LessThan, DB.Properties.Resource.LessOrEqual, DB.Properties.Resource.Equal,
            DB.Properties.Resource.GreaterOrEqual, DB.Properties.Resource.GreaterThan }, operation.DataSourceOptions.Select(o => o.DisplayText));
        // One option per BlurFilterIntensity member, with Gaussian first.
        Assert.Equal(Enum.GetValues<BlurFilterIntensity>().Length, intensity.DataSourceOptions.Count);
        Assert.Equal(DB.Properties.Resource.Gaussian, intensity.DataSourceOptions[0].DisplayText);
    }

    [Theory]
    [InlineData(DataType.Double, typeof(HoughMode), false)]
    [InlineData(DataType.Enum, null, false)]
    [InlineData(DataType.Enum, typeof(PreprocessType), null)]
    public void FillParameterEnumOptions_LeavesOrRejectsParametersWithoutACatalogueList(DataType dataType, Type? enumType, bool? filled)
    {
        var parameter = new PreprocessParameter(new ParameterBase("p", dataType, 0, enumType: enumType), 0);
        if (filled is null)
            Assert.Throws<InvalidOperationException>(() => VisionParameterEnumCatalogHelper.FillParameterEnumOptions(parameter));
        else
            Assert.Equal(filled, VisionParameterEnumCatalogHelper.FillParameterEnumOptions(parameter));
        // In all three cases, including the throwing one, no options are attached.
        Assert.Null(parameter.DataSourceOptions);
    }
}
