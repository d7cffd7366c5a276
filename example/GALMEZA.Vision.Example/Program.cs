// The one short example: reads an image, runs a chain of preprocess steps through the registry and writes
// each step's result image into the output folder.
// Usage: dotnet run --project example/GALMEZA.Vision.Example -- <image> <outdir> [PreprocessType ...]
using Emgu.CV;
using Emgu.CV.CvEnum;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.DB;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: <image> <outdir> [PreprocessType ...]");
    return 1;
}

var steps = args.Length > 2
    ? args[2..].Select(Enum.Parse<PreprocessType>).ToArray()
    : [PreprocessType.GrayScale, PreprocessType.Denoise, PreprocessType.BinarizeOTSU];
Directory.CreateDirectory(args[1]);

var current = new Mat(args[0], ImreadModes.Color);
for (var i = 0; i < steps.Length; i++)
{
    var model = PreprocessVisionDbCatalog.GeneratePreprocessModel(steps[i]);
    var preprocessor = PreprocessVisionDbCatalog.GenerateInitializedImagePreprocessor(current, model, null);
    preprocessor.PreprocessImage();
    current = preprocessor.ResultMat;

    var path = Path.Combine(args[1], $"{i + 1:D2}-{steps[i]}.png");
    current.ToBitmap().Save(path);
    Console.WriteLine($"{PreprocessVisionDbCatalog.GetPresentableProcessName(steps[i])}: {path}");
}

return 0;
