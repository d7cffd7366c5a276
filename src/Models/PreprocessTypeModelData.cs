using Emgu.CV;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Interfaces;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Registry entry of one preprocess type: the preprocessor class that runs it, its parameter
/// class, its group and its display texts.
/// </summary>
/// <typeparam name="TPreprocessor">Preprocessor that runs models of this type.</typeparam>
/// <typeparam name="TParameters">Parameter class whose catalog this type uses.</typeparam>
/// <param name="PreprocessType">The registered type.</param>
/// <param name="GroupType">Group the type is listed under.</param>
/// <param name="Settings">Display name and description.</param>
public record PreprocessTypeModelData<TPreprocessor, TParameters>(PreprocessType PreprocessType, PreprocessGroupType GroupType, ImagePreprocessorSettings Settings)
    : IPreprocessTypeModelData
    where TPreprocessor : IImagePreprocessor, new()
    where TParameters : IVisionPreprocessParameters, new()
{
    /// <inheritdoc />
    public IReadOnlyCollection<ParameterBase> ParameterCatalog { get; } = new TParameters().ParameterCatalog;

    /// <inheritdoc />
    public IImagePreprocessor GenerateInitializedPreprocessor(Mat source, IPreprocessModel preprocessModel,
        IImagePreprocessorServiceContainer preprocessorServiceContainer, IRoiDefinition roi = null)
    {
        ArgumentNullException.ThrowIfNull(preprocessModel);
        if (preprocessModel.PreprocessType != PreprocessType)
            throw new InvalidOperationException($"Preprocess model contains a different preprocess type than the model. Input type: '{preprocessModel.PreprocessType}'. " +
                                                $"Model type: '{PreprocessType}'.");

        var preprocessor = new TPreprocessor();
        preprocessor.Initialize(source, preprocessModel, preprocessorServiceContainer, roi);
        return preprocessor;
    }
}
