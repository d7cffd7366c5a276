using System.Globalization;

namespace GALMEZA.Extensions;

/// <summary>
/// Converts stored text back to typed values.
/// </summary>
public static class ParsingExtensions
{
    /// <summary>
    /// Converts the text to <typeparamref name="T"/> in invariant culture. Enum values are read from their name or
    /// their number; text that does not fit the type throws.
    /// </summary>
    public static T Parse<T>(this string value)
    {
        Type type = typeof(T);
        if (type.IsEnum)
        {
            return (T)Enum.Parse(type, value);
        }

        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Like <see cref="Parse{T}(string)"/>, but returns false (and the default value) instead of throwing.
    /// </summary>
    public static bool TryParse<T>(this string value, out T result)
    {
        try
        {
            result = value.Parse<T>();
            return true;
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            result = default;
            return false;
        }
    }
}
