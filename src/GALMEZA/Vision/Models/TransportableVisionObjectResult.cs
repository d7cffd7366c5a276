using GALMEZA.CommonModels.Columnizable;

namespace GALMEZA.Vision.Models;

/// <summary>
/// Serializable form of one presentable row set of a result (an object or a non-shape table).
/// </summary>
public class TransportableVisionObjectResult
{
    /// <summary>The titled row values.</summary>
    public RowColumnValueSet Data { get; }

    /// <summary>
    /// Wraps one row set.
    /// </summary>
    public TransportableVisionObjectResult(RowColumnValueSet data)
    {
        Data = data;
    }
}
