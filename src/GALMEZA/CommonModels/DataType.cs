namespace GALMEZA.CommonModels;

/// <summary>
/// Kind of value a catalog parameter holds; it decides how the value is stored as text.
/// </summary>
public enum DataType
{
    /// <summary>True or false.</summary>
    Boolean,

    /// <summary>Whole number from 0 to 255.</summary>
    Byte,

    /// <summary>Signed 32-bit whole number.</summary>
    Int32,

    /// <summary>Unsigned 32-bit whole number.</summary>
    UInt32,

    /// <summary>Real number.</summary>
    Double,

    /// <summary>Text.</summary>
    String,

    /// <summary>One value of an enum type, chosen from a list of options and stored as its number.</summary>
    Enum,

    /// <summary>HSV colour range: six integers (hue, saturation and value, each as lower and upper bound).</summary>
    ColorHSV,

    /// <summary>Path of an image file.</summary>
    Imagepath,

    /// <summary>Id of the vision step whose result the parameter refers to.</summary>
    VStepResult
}
