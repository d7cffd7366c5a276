using GALMEZA.CommonModels.Parameter;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Base of the parameter sets of the preprocess steps. A subclass lists its parameters in
/// <see cref="ParameterCatalog"/> and reads the stored values, in catalog order, in
/// <see cref="LoadParameters"/>; the static validators check the values given to its constructors.
/// </summary>
public abstract class VisionPreprocessParameters : IVisionPreprocessParameters
{
    /// <summary>
    /// Lower bounds of an HSV range parameter (hue min, hue max, saturation min, saturation max,
    /// value min, value max): all 0.
    /// </summary>
    protected static readonly Tuple<int, int, int, int, int, int> MinimalHSVvalue = new(0, 0, 0, 0, 0, 0);

    /// <summary>
    /// Upper bounds of an HSV range parameter, in the same order: hue in degrees up to 360,
    /// saturation and value in percent up to 100.
    /// </summary>
    protected static readonly Tuple<int, int, int, int, int, int> MaximalHSVvalue = new(360, 360, 100, 100, 100, 100);

    /// <inheritdoc />
    public abstract IReadOnlyCollection<ParameterBase> ParameterCatalog { get; }

    /// <summary>
    /// Loads the values of the model, which come ordered by parameter position.
    /// </summary>
    public void LoadFromModel(IPreprocessModel preprocessModel) => LoadParameters(preprocessModel.PreprocessParamValues);

    /// <summary>
    /// Reads the stored values; index i holds the value of the parameter at position i.
    /// </summary>
    protected abstract void LoadParameters(IReadOnlyList<PreprocessParamValue> paramList);

    /// <summary>
    /// Throws <see cref="ArgumentOutOfRangeException"/> when value lies outside min..max (both included).
    /// </summary>
    protected static void ValidateParameterRange<T>(string name, T value, T min, T max) where T : IComparable<T>
    {
        if (value.CompareTo(min) < 0 || value.CompareTo(max) > 0)
            throw new ArgumentOutOfRangeException(name, value, $"Value must be between {min} and {max}.");
    }

    /// <summary>
    /// Throws <see cref="ArgumentException"/> when the lower value is greater than the upper one.
    /// </summary>
    protected static void ValidateTwoParametersRange<T>(string lowerName, T lower, string upperName, T upper) where T : IComparable<T>
    {
        if (lower.CompareTo(upper) > 0)
            throw new ArgumentException($"'{lowerName}' ({lower}) must not be greater than '{upperName}' ({upper}).", lowerName);
    }

    /// <summary>
    /// Throws <see cref="ArgumentException"/> when the value is even (kernel sizes must be odd).
    /// </summary>
    protected static void ValidateOddState(string name, int value)
    {
        if (value % 2 == 0)
            throw new ArgumentException($"Value {value} must be odd.", name);
    }

    /// <summary>
    /// Throws <see cref="ArgumentOutOfRangeException"/> when the value is not a member of its enum.
    /// </summary>
    protected static void ValidateEnumValue<TEnum>(TEnum value) where TEnum : struct, Enum
    {
        if (!Enum.IsDefined(value))
            throw new ArgumentOutOfRangeException(typeof(TEnum).Name, value, $"Value is not a valid {typeof(TEnum).Name}.");
    }
}
