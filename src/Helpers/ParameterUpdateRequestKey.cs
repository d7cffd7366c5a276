namespace GALMEZA.Vision.Core.Helpers;

/// <summary>
/// Names the method type and the parameters of an update rule.
/// </summary>
/// <param name="MethodType">Method type (a value of the catalogue's method type enum).</param>
/// <param name="NewParamName">Parameter that the rule fills.</param>
/// <param name="OldParamName">Parameter of the older layout that the rule reads, or null.</param>
/// <param name="OtherParamName">Current parameter that the rule reads, or null.</param>
public record ParameterUpdateRequestKey(Enum MethodType, string NewParamName, string? OldParamName, string? OtherParamName)
{
    /// <summary>
    /// Rule for a parameter new to the method type, filled from an old parameter or from another
    /// current one.
    /// </summary>
    public static ParameterUpdateRequestKey CreateNewParameterRequest(Enum methodType, string newParamName, string? oldParamName, string? otherParamName = null)
        => new(methodType, newParamName, oldParamName, otherParamName);
}
