/*
 * Blob settings for showing indices and the sweep order used when counting blobs.
 */
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IOrderableBlobParameters : IVisionProcessParameters
{
    bool ShowIndices { get; }
    BlobCountSweepMode SweepDirection { get; }
}
