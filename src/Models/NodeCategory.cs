namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies a type of category for a reference object or image.
    /// </summary>
    public enum NodeCategory
    {
        /// <summary>
        /// Indicates the object is a candidate to be a captured node.
        /// </summary>
        Captures,
        /// <summary>
        /// Indicates the object is a candidate to be a reference node.
        /// </summary>
        References
    }
}
