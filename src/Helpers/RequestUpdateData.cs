namespace GALMEZA.Vision.Core.Helpers;

/// <summary>
/// One update rule of a catalogue: which parameter of which method type it fills, and where its
/// value comes from.
/// </summary>
/// <param name="Key">Method type and parameters the rule concerns.</param>
/// <param name="DestValue">Source, destination and optional converter of the value.</param>
public record RequestUpdateData(ParameterUpdateRequestKey Key, ParameterUpdateRequestValue DestValue);
