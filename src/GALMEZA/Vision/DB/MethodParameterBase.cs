using GALMEZA.CommonModels.Parameter;

namespace GALMEZA.Vision.DB;

/// <summary>
/// A catalog parameter stored in the database for a preprocess or process method. Its default,
/// minimum, maximum and ignored values are held as their stored text.
/// </summary>
public abstract class MethodParameterBase : ParameterBase
{
    /// <summary>Key.</summary>
    public int Id { get; set; }

    /// <summary>
    /// Creates an empty parameter, filled by Entity Framework when it is loaded.
    /// </summary>
    protected MethodParameterBase() : base(null, default, null) { }

    /// <summary>
    /// Creates the stored form of a catalog parameter.
    /// </summary>
    protected MethodParameterBase(ParameterBase parameter)
        : base(parameter.Name, parameter.DataType,
            ConvertParamValueToString(parameter.DefaultValue, parameter.DataType),
            ConvertParamValueToString(parameter.MinValue, parameter.DataType),
            ConvertParamValueToString(parameter.MaxValue, parameter.DataType),
            parameter.ParityType, parameter.CanBeModified, parameter.EnumType, parameter.MustBeUnique,
            parameter.HasDynamicRange, ConvertParamValueToString(parameter.IgnoredValue, parameter.DataType),
            parameter.Position, parameter.SpecialCategory, parameter.HideInPreview, parameter.IsRequired,
            parameter.CanBeNull, parameter.ShowUnits, parameter.Units)
    {
    }
}
