namespace GALMEZA.Vision.Core.Helpers;

/// <summary>
/// Which value an update rule writes.
/// </summary>
public enum ParamValueDestType
{
    /// <summary>The value of a parameter of the current layout.</summary>
    CurrentValue
}
