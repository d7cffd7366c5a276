namespace GALMEZA.Vision.Core.Helpers;

/// <summary>
/// Where an update rule reads its value, where it writes it, and how the read text is converted.
/// </summary>
/// <param name="SourceParamName">Parameter read.</param>
/// <param name="SourceType">Whether the read parameter is a current or an old one.</param>
/// <param name="DestParamName">Parameter written.</param>
/// <param name="DestType">Which value of the written parameter is set.</param>
/// <param name="Converter">Optional: turns the read text (first argument) into the new value; the
/// second argument is the current text of the written parameter.</param>
public record ParameterUpdateRequestValue(string SourceParamName, ParamValueSourceType SourceType, string DestParamName, ParamValueDestType DestType,
    Func<string, string, object>? Converter = null);
