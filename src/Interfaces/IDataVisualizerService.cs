using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

/// <summary>
/// Collects the data sets (histograms, curves) that processing steps report for display.
/// </summary>
public interface IDataVisualizerService
{
    /// <summary>
    /// Returns the set named <paramref name="setName"/> of the given ROI and process, creating it
    /// on first use.
    /// </summary>
    DataVisualizerSet GetOrCreateDataSet(int roiId, string processName, string setName);
}
