namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a number of definitions that specifies a type of reference object or
    /// mathematical operation to be performed as part of an object execution sequence.
    /// </summary>
    public enum MathOperation : byte
    {
        /// <summary>
        /// Indicates that an aveage operation between objects is to be performed.
        /// </summary>
        Average,
        /// <summary>
        /// Indicates that an addition operation between objects is to be performed.
        /// </summary>
        Add,
        /// <summary>
        /// Indicates that a division operation between objects is to be performed.
        /// </summary>
        Divide,
        /// <summary>
        /// Indicates that a max value should be found between objects.
        /// </summary>
        Max,
        /// <summary>
        /// Indicates that a min value should be found between objects.
        /// </summary>
        Min,
        /// <summary>
        /// Indicates that a modulo division operation between objects is to be performed.
        /// </summary>
        Modulo,
        /// <summary>
        /// Indicates that a multiplication operation between objects is to be performed.
        /// </summary>
        Multiply,
        /// <summary>
        /// Indicates that a substraction operation between objects is to be performed.
        /// </summary>
        Substract,
        /// <summary>
        /// Indicates that a Linear operation between objects is to be performed.
        /// </summary>
        Linear,
        /// <summary>
        /// Indicates that a Logarithmic operation between objects is to be performed.
        /// </summary>
        Logarithmic,
        /// <summary>
        /// Indicates that a Exponential operation between objects is to be performed.
        /// </summary>
        Exponential,
        /// <summary>
        /// Indicates that a Square operation between objects is to be performed.
        /// </summary>
        Square,
        /// <summary>
        /// Indicates that a Square root operation between objects is to be performed.
        /// </summary>
        SquareRoot,
        /// <summary>
        /// Indicates that a Power operation between objects is to be performed.
        /// </summary>
        PowerX,
        /// <summary>
        /// Indicates that a Power -1 operation between objects is to be performed.
        /// </summary>
        Power1X
    }
}
