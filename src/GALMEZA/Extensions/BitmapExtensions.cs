using System.Drawing;

namespace GALMEZA.Extensions;

/// <summary>
/// Extensions on <see cref="Bitmap"/>.
/// </summary>
public static class BitmapExtensions
{
    /// <summary>
    /// Returns a copy of the bitmap, or null when the bitmap is null.
    /// </summary>
    public static Bitmap GetCopyOrDefault(this Bitmap source)
    {
        return (Bitmap)source?.Clone();
    }
}
