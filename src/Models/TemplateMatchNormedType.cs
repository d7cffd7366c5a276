namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Identifies the algorithm operation that will be used in the template matching normed method.
    /// Notes: A 0 return value indicates a perfect match.
    /// </summary>
    public enum TemplateMatchNormedType
    {
        /// <summary>
        /// The square difference matching method is a fairly simple metric. To perform template 
        /// matching with this method, we thus slide our patch image across the source image, one
        /// pixel at a time (left to right, top to bottom). At each location,
        /// </summary>
        Sqdiff,
        /// <summary>
        /// Use compare and correlation. With this method using correlation as a control, the high 
        /// peaks correspond to the template position and so the maximum correlation provides the
        /// matching position.
        /// </summary>
        Ccorr,
        /// <summary>
        /// An galmeza match will return 1 and no match a 0.
        /// </summary>
        Ccoeff
    }
}
