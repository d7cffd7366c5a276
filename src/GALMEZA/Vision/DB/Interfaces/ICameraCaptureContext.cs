namespace GALMEZA.Vision.DB.Interfaces;

/// <summary>
/// Camera settings under which an image was captured.
/// </summary>
public interface ICameraCaptureContext
{
    /// <summary>Horizontal binning factor.</summary>
    int BinningX { get; }

    /// <summary>Vertical binning factor.</summary>
    int BinningY { get; }

    /// <summary>Horizontal offset of the captured area on the sensor, in pixels of the captured image.</summary>
    int OffsetX { get; }

    /// <summary>Vertical offset of the captured area on the sensor, in pixels of the captured image.</summary>
    int OffsetY { get; }

    /// <summary>Whether the image is mirrored horizontally.</summary>
    bool FlipX { get; }

    /// <summary>Whether the image is mirrored vertically.</summary>
    bool FlipY { get; }
}
