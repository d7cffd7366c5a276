namespace GALMEZA.CommonModels;

/// <summary>
/// Rule that a parameter value (or the step result checked against it) must follow besides its range.
/// </summary>
public enum ParityType
{
    /// <summary>No rule.</summary>
    None,

    /// <summary>The value must be odd (kernel sizes).</summary>
    Odd,

    /// <summary>The value must be even.</summary>
    Even,

    /// <summary>The value must be a power of two (DCT block sizes).</summary>
    Square,

    /// <summary>No limiting rule; unlike None it states that the value is deliberately left open.</summary>
    Unlimited,

    /// <summary>The checked result must be greater than the value (a lower limit); a smaller result fails.</summary>
    GreaterThan,

    /// <summary>The checked result must be less than the value (an upper limit); a greater result fails.</summary>
    LessThan
}
