namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a direction to be used when moving values or objects.
    /// </summary>
    public enum MoveDirection
    {
        /// <summary>
        /// Indicates the values or object should go up.
        /// </summary>
        Up,
        /// <summary>
        /// Indicates the values or object should go down.
        /// </summary>
        Down,
    }
}
