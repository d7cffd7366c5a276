using System.Globalization;
using GALMEZA.CommonModels.DataValidation;

namespace GALMEZA.CommonModels.Parameter;

/// <summary>
/// One entry of a parameter catalog: name, kind of value, default, limits and editing rules.
/// </summary>
public class ParameterBase
{
    /// <summary>
    /// Creates a catalog entry. The arguments follow the catalog order: name, dataType, defaultValue, minValue,
    /// maxValue, parityType, canBeModified, enumType, mustBeUnique, hasDynamicRange, ignoredValue, position.
    /// </summary>
    /// <param name="name">Parameter name, unique within its catalog.</param>
    /// <param name="dataType">Kind of value.</param>
    /// <param name="defaultValue">Value a new step starts with.</param>
    /// <param name="minValue">Lowest allowed value, or null for none.</param>
    /// <param name="maxValue">Highest allowed value, or null for none.</param>
    /// <param name="parityType">Rule the value follows besides its range.</param>
    /// <param name="canBeModified">Whether the user may change the value.</param>
    /// <param name="enumType">Enum type whose members are the options, or null.</param>
    /// <param name="mustBeUnique">Whether the value must differ from the same parameter of other steps.</param>
    /// <param name="hasDynamicRange">Whether the limits are worked out at run time.</param>
    /// <param name="ignoredValue">Value that means "not set", or null.</param>
    /// <param name="position">Index of the value in the stored value list (from 0, in catalog order).</param>
    /// <param name="specialCategory">End of the interval this parameter bounds, or null.</param>
    /// <param name="hideInPreview">Whether the value is left out of previews.</param>
    /// <param name="isRequired">Whether a value must be given.</param>
    /// <param name="canBeNull">Whether the value may be null.</param>
    /// <param name="showUnits">Whether the units are shown beside the value.</param>
    /// <param name="units">Units of the value, or null.</param>
    public ParameterBase(string name, DataType dataType, object defaultValue, object minValue = null, object maxValue = null,
        ParityType parityType = ParityType.None, bool canBeModified = true, Type enumType = null, bool mustBeUnique = false,
        bool hasDynamicRange = false, object ignoredValue = null, int position = 0, IntervalEndPoint? specialCategory = null,
        bool hideInPreview = false, bool isRequired = false, bool canBeNull = false, bool showUnits = false, string units = null)
    {
        Name = name;
        DataType = dataType;
        DefaultValue = defaultValue;
        MinValue = minValue;
        MaxValue = maxValue;
        ParityType = parityType;
        CanBeModified = canBeModified;
        EnumType = enumType;
        MustBeUnique = mustBeUnique;
        HasDynamicRange = hasDynamicRange;
        IgnoredValue = ignoredValue;
        Position = position;
        SpecialCategory = specialCategory;
        HideInPreview = hideInPreview;
        IsRequired = isRequired;
        CanBeNull = canBeNull;
        ShowUnits = showUnits;
        Units = units;
    }

    /// <summary>Parameter name, unique within its catalog.</summary>
    public string Name { get; }

    /// <summary>Kind of value.</summary>
    public DataType DataType { get; }

    /// <summary>Value a new step starts with.</summary>
    public object DefaultValue { get; }

    /// <summary>Lowest allowed value, or null for none.</summary>
    public object MinValue { get; }

    /// <summary>Highest allowed value, or null for none.</summary>
    public object MaxValue { get; }

    /// <summary>Rule the value follows besides its range.</summary>
    public ParityType ParityType { get; }

    /// <summary>Whether the user may change the value.</summary>
    public bool CanBeModified { get; }

    /// <summary>Enum type whose members are the options, or null.</summary>
    public Type EnumType { get; }

    /// <summary>Whether the value must differ from the same parameter of other steps.</summary>
    public bool MustBeUnique { get; }

    /// <summary>Whether the limits are worked out at run time.</summary>
    public bool HasDynamicRange { get; }

    /// <summary>Value that means "not set", or null.</summary>
    public object IgnoredValue { get; }

    /// <summary>Index of the value in the stored value list.</summary>
    public int Position { get; }

    /// <summary>End of the interval this parameter bounds, or null.</summary>
    public IntervalEndPoint? SpecialCategory { get; }

    /// <summary>Whether the value is left out of previews.</summary>
    public bool HideInPreview { get; }

    /// <summary>Whether a value must be given.</summary>
    public bool IsRequired { get; }

    /// <summary>Whether the value may be null.</summary>
    public bool CanBeNull { get; }

    /// <summary>Whether the units are shown beside the value.</summary>
    public bool ShowUnits { get; }

    /// <summary>Units of the value, or null.</summary>
    public string Units { get; }

    /// <summary>
    /// Returns the default value of the parameter as the text stored in the database.
    /// </summary>
    public static string GetParameterInitialValue(ParameterBase parameter)
    {
        return ConvertParamValueToString(parameter.DefaultValue, parameter.DataType);
    }

    /// <summary>
    /// Converts a value to the text stored in the database for the given kind of value: numbers and booleans in
    /// invariant culture, enum values as their number (as option lists store them), anything else by ToString.
    /// A null value gives null.
    /// </summary>
    public static string ConvertParamValueToString(object value, DataType dataType)
    {
        if (value is null)
        {
            return null;
        }

        return dataType switch
        {
            DataType.Boolean => Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(),
            DataType.Byte => Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            DataType.Int32 => Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            DataType.UInt32 => Convert.ToUInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            DataType.Double => Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            DataType.Enum => Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
            _ => Convert.ToString(value, CultureInfo.InvariantCulture)
        };
    }
}
