// The one short example: reads an image, runs a chain of preprocess steps through the registry and writes
// each step's result image into the output folder; then runs a BlobCount inspection on the image and prints
// its result and judgement.
// Usage: dotnet run --project example/GALMEZA.Vision.Example -- <image> <outdir> [PreprocessType ...]
using Emgu.CV;
using Emgu.CV.CvEnum;
using System.Drawing;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Catalog;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.Models;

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
    CvInvoke.Imwrite(path, current);
    Console.WriteLine($"{PreprocessVisionDbCatalog.GetPresentableProcessName(steps[i])}: {path}");
}

// One inspection by process type: BlobCount with the catalogue's values over a ROI covering the image.
var image = new Mat(args[0], ImreadModes.Color);
var inspection = new ProcessModel
{
    ProcessType = ProcessType.BlobCount,
    Bitmaps = new ProcessBitmapSet(image.ToBitmap(), null),
    Roi = new RoiData([new RectangularRoiDefinition(new Rectangle(0, 0, image.Width, image.Height), 1)], DataOutsideRoiCondition.FullSize),
    ProcessParamValues = ProcessVisionDbCatalog.GetProcessModel(ProcessType.BlobCount).ParameterCatalog.OrderBy(p => p.Position)
        .Select(p => new ProcessParamValue { Value = ParameterBase.GetParameterInitialValue(p) }).ToList()
};
var result = GALMEZA.Vision.Core.ImageProcessing.ImageProcessing.ProcessImage(inspection, null!);
Console.WriteLine($"{ProcessVisionDbCatalog.GetPresentableProcessName(ProcessType.BlobCount)}: {result.Details} ({(result.Judge() ? "pass" : "fail")})");

return 0;
