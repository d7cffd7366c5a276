using System;
using System.Drawing;
using System.Runtime.Versioning;
using GALMEZA.Extensions;


namespace GALMEZA.Vision.Core.Models
{
    /// <summary>
    /// Holds a specific type(s) of process bitmap types, like capture, reference, etc. And their respective ROI
    /// </summary>
    [SupportedOSPlatform("Windows")]
    public class ProcessBitmapSet : ICloneable, IDisposable
    {
        /// <summary>
        /// Current picture taken
        /// </summary>
        public Bitmap? Capture { get; set; }

        /// <summary>
        /// Reference for the comparison
        /// </summary>
        public Bitmap? Reference { get; set; }

        /// <summary>
        /// Sets the current bitmap for the specified bitmap type (Captured or Reference)
        /// </summary>
        /// <param name="newBitmap">Bitmap to set</param>
        /// <param name="bitmapType">Type of Bitmap to set</param>
        public void SetBitmap(Bitmap newBitmap, ProcessImageType bitmapType)
        {
            // Every value other than Captured and Preprocessed, including any added later, falls
            // into the reference slot. The previous bitmap is replaced without being disposed, so
            // the caller keeps ownership of it.
            switch (bitmapType)
            {
                case ProcessImageType.Captured:
                case ProcessImageType.Preprocessed:
                    Capture = newBitmap;
                    break;
                default:
                    Reference = newBitmap;
                    break;
            }
        }

        /// <summary>
        /// Outputs the specified bitmap of the ImageProcessBitmapSet object
        /// </summary>
        /// <param name="bitmapType">Type of Bitmap to get</param>
        public Bitmap? GetBitmap(ProcessImageType bitmapType)
        {
            // Must map the same way as SetBitmap, or a bitmap stored under one type would be read
            // back from the other slot.
            return bitmapType switch
            {
                ProcessImageType.Captured or ProcessImageType.Preprocessed => Capture,
                _ => Reference
            };
        }

        /// <summary>
        /// Creates a new instance of ProcessBitmapSet with null bitmaps
        /// </summary>
        public ProcessBitmapSet()
        {
            Capture = null;
            Reference = null;
        }

        /// <summary>
        /// Create a new instance of ProcessBitmapSet based on the capture and reference bitmaps provided
        /// </summary>
        /// <param name="capture">The current bitmap that can be obtained with the cameras</param>
        /// <param name="reference">The bitmap used as reference</param>
        public ProcessBitmapSet(Bitmap? capture, Bitmap? reference)
        {
            // At least one image is required here; the parameterless constructor is the only way
            // to get a set with both slots empty.
            if (capture is null && reference is null)
            {
                throw new ArgumentException("Both capture and reference images are null.");
            }
            // The bitmaps are stored without copying, so this set shares them with the caller and
            // Dispose will release them.
            Capture = capture;
            Reference = reference;
        }

        /// <summary>
        /// Creates an exact clone of another ProcessBitmapSet passed
        /// </summary>
        /// <param name="bitmapSet">ImageProcessSet to clone</param>
        public ProcessBitmapSet(ProcessBitmapSet bitmapSet)
        {
            // Copies each bitmap, or leaves null, so the clone can be disposed independently of
            // the source set.
            Capture   = bitmapSet.Capture.GetCopyOrDefault();
            Reference = bitmapSet.Reference.GetCopyOrDefault();
        }

        /// <inheritdoc />
        public object Clone()
        {
            // Goes through the copying constructor, so the clone owns its own bitmaps.
            return new ProcessBitmapSet(this);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the held bitmaps
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Both bitmaps are released even when disposing is false; a bitmap shared with another
            // owner becomes unusable there too.
            Capture?.Dispose();
            Reference?.Dispose();

            // Clearing the slots makes a second Dispose call a no-op instead of disposing the same
            // bitmaps twice.
            Capture = null;
            Reference = null;
        }
    }
}
