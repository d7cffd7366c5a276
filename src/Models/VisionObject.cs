using GALMEZA.Vision.Core.Interfaces;
using System;

namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// A Model that holds the Vision Object's name and Blob Info.
    /// </summary>
    public class VisionObject
    {
        /// <summary>
        /// Blob default settings.
        /// </summary>
        public IShapeInfo BlobInfo { get; set; }

        /// <summary>
        /// The name of the vision object instance.
        /// </summary>
        public string Name { get; set; }
    }
}
