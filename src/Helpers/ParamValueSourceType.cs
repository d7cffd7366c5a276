namespace GALMEZA.Vision.Core.Helpers;

/// <summary>
/// Which parameter an update rule reads.
/// </summary>
public enum ParamValueSourceType
{
    /// <summary>A parameter of the current layout.</summary>
    CurrentValue,
    /// <summary>A parameter of the older layout that is being replaced.</summary>
    OldValue
}
