/*
 * Decides whether a path names an image file by comparing its extension with the extensions of the
 * installed GDI+ image encoders.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;

namespace GALMEZA.Vision.Core.Utilities;

[SupportedOSPlatform("Windows")]
public static class ImageUtilities
{
    /// <summary>
    /// Gets a collection of image file extensions.
    /// </summary>
    /// <returns>An IEnumerable{string} of image file extensions without preceding dot.</returns>
    public static IEnumerable<string> GetImageFileExtensions() =>
        ImageCodecInfo.GetImageEncoders()
            .Select(c => c.FilenameExtension)
            .SelectMany(e => e.Split(';'))
            .Select(e => GetExtensionWord(e).ToLower());

    public static bool IsImageFilepath(string filePath)
    {
        if (!Path.HasExtension(filePath))
            return false;

        // Both sides are lower-cased with the star and dot removed. For example, photo.JPG gives
        // jpg, which matches an encoder pattern such as *.JPG.
        string extension = GetExtensionWord(Path.GetExtension(filePath).ToLower());

        // The encoder list is queried again on every call.
        return GetImageFileExtensions().Contains(extension);
    }

    private static string GetExtensionWord(this string @extension) =>
        @extension.Replace("*", string.Empty).Replace(".",string.Empty);
}
