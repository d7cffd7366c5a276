// A replacement for Emgu.CV built on OpenCvSharp.
namespace Emgu.Util;

/// <summary>
/// Base of the objects that hold native OpenCV memory: <see cref="Dispose"/> frees it once.
/// </summary>
public abstract class DisposableObject : IDisposable
{
    private bool _disposed;

    /// <summary>Frees the native memory of this object.</summary>
    public void Dispose()
    {
        if (_disposed)
            return;
        _disposed = true;
        DisposeObject();
        GC.SuppressFinalize(this);
    }

    /// <summary>Frees the native memory held by the derived object.</summary>
    protected abstract void DisposeObject();
}
