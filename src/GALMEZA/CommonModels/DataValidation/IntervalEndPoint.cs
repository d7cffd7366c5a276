namespace GALMEZA.CommonModels.DataValidation;

/// <summary>
/// Marks a catalog parameter as one end of an interval formed by two parameters.
/// </summary>
public enum IntervalEndPoint
{
    /// <summary>Lower end of the interval.</summary>
    MIN,

    /// <summary>Upper end of the interval.</summary>
    MAX
}
