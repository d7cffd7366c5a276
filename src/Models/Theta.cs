namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies if an angle value is a start or end theta.
    /// </summary>
    public enum Theta : byte
    {
        /// <summary>
        /// Values start at 1, so a default of 0 matches neither Start nor End.
        /// </summary>
        Start = 1,
        End = 2
    }
}
