using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.CommonModels.Parameter;
using GALMEZA.MVVM;

namespace GALMEZA.Vision.DB;

/// <summary>
/// A parameter definition of a preprocess method, stored in the database. Its default, minimum,
/// maximum and ignored values are held as their stored text, and its enum type by its short name.
/// </summary>
public class PreprocessParameter : ParameterBase, IParameter
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>Key of the method the parameter belongs to.</summary>
    public int PreprocessMethodId { get; set; }

    /// <summary>Values of the parameter, one per preprocess.</summary>
    public ICollection<PreprocessParamValue> PreprocessParamValues { get; set; } = new List<PreprocessParamValue>();

    /// <inheritdoc />
    public string EnumSource { get; private set; }

    /// <inheritdoc />
    [NotMapped]
    public ObservableCollection<ObjectWrapperModel> DataSourceOptions { get; set; }

    /// <summary>
    /// Creates an empty parameter, filled by Entity Framework when it is loaded.
    /// </summary>
    private PreprocessParameter() : base(null, default, null) { }

    /// <summary>
    /// Creates the stored form of a catalog parameter for a preprocess method.
    /// </summary>
    public PreprocessParameter(ParameterBase parameter, int preprocessMethodId)
        : base(parameter.Name, parameter.DataType,
            ConvertParamValueToString(parameter.DefaultValue, parameter.DataType),
            ConvertParamValueToString(parameter.MinValue, parameter.DataType),
            ConvertParamValueToString(parameter.MaxValue, parameter.DataType),
            parameter.ParityType, parameter.CanBeModified, parameter.EnumType, parameter.MustBeUnique,
            parameter.HasDynamicRange, ConvertParamValueToString(parameter.IgnoredValue, parameter.DataType),
            parameter.Position, parameter.SpecialCategory, parameter.HideInPreview, parameter.IsRequired,
            parameter.CanBeNull, parameter.ShowUnits, parameter.Units)
    {
        PreprocessMethodId = preprocessMethodId;
        EnumSource = parameter.EnumType?.Name ?? string.Empty;
    }
}
