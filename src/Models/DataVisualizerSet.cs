namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Contains values and plot data and constant lines for a data set.
/// </summary>
public class DataVisualizerSet
{
    /// <summary>
    /// Y-axis values of the plot.
    /// </summary>
    public double[] Values { get; private set; }

    /// <summary>
    /// Unique identifier.
    /// </summary>
    public int Id { get; private set; }

    /// <summary>
    /// Name of this set.
    /// </summary>
    public string SetName { get; private set; }

    /// <summary>
    /// Name of X axis.
    /// </summary>
    public string XAxisTitle { get; set; }

    /// <summary>
    /// Name of Y axis.
    /// </summary>
    public string YAxisTitle { get; set; }

    /// <summary>
    /// List of axis inside this data set.
    /// </summary>
    public List<DataVisualizerAxis> Axes { get; private set; }

    /// <summary>
    /// List of constant lines inside this data set.
    /// </summary>
    public List<DataVisualizerConstant> Constants { get; private set; }

    /// <summary>
    /// List of markers inside this data set.
    /// </summary>
    public List<DataVisualizerMarker> Markers { get; private set; }

    /// <summary>
    /// Initializes new <see cref="DataVisualizerSet"/>.
    /// </summary>
    /// <param name="id">Unique identifier.</param>
    /// <param name="setName">Name of this data set.</param>
    /// <param name="xAxisTitle">Name of X axis.</param>
    /// <param name="yAxisTitle">Name of Y axis.</param>
    public DataVisualizerSet(int id, string setName, string xAxisTitle = "", string yAxisTitle = "")
    {
        // Every collection starts out empty and never null, so readers can enumerate Values, Axes,
        // Constants and Markers without checks.
        Id = id;
        Axes = new List<DataVisualizerAxis>();
        Values = Array.Empty<double>();
        Constants = new List<DataVisualizerConstant>();
        Markers = new List<DataVisualizerMarker>();
        SetName = setName;
        XAxisTitle = xAxisTitle;
        YAxisTitle = yAxisTitle;
    }

    /// <summary>
    /// Sets names for X and Y axes.
    /// </summary>
    /// <param name="xAxisName">X axis name.</param>
    /// <param name="yAxisName">Y axis name.</param>
    public void SetAxesNames(string xAxisName = "", string yAxisName = "")
    {
        // Both titles are always overwritten, so leaving out an argument resets that title to an
        // empty string.
        XAxisTitle = xAxisName;
        YAxisTitle = yAxisName;
    }

    /// <summary>
    /// Adds values to this set.
    /// </summary>
    /// <param name="values">Y axis values.</param>
    public void AddValues(double[] values)
    {
        // The caller's array is stored, not copied, so later changes the caller makes to it show
        // up in this set; calling again replaces the earlier values rather than appending.
        Values = values;
    }

    /// <summary>
    /// Add custom axis.
    /// </summary>
    public void AddAxis(VisualizerPlacement axisPlacement, string title, double minValue, double maxValue)
    {
        // Axes accumulate in call order and nothing is checked, so the same placement can be added
        // twice and minValue may exceed maxValue.
        Axes.Add(new DataVisualizerAxis(title, axisPlacement, minValue, maxValue));
    }

    /// <summary>
    /// Adds constant onto a axis graph.
    /// </summary>
    /// <param name="value">Constant value.</param>
    /// <param name="axis">Which axis should be used.</param>
    /// <param name="format">Constant appearance.</param>
    public void AddConstant(double value, VisualizerPlotAxis axis, DataVisualizerConstantFormat format)
    {
        // Constants are only appended, never de-duplicated, so adding the same value twice draws
        // two entries.
        Constants.Add(new DataVisualizerConstant(axis, value, format));
    }

    /// <summary>
    /// Adds constant on X axis into plot.
    /// </summary>
    /// <param name="value">X coordinate.</param>
    /// <param name="format">Constant appearance.</param>
    public void AddConstantX(double value, DataVisualizerConstantFormat format)
    {
        AddConstant(value, VisualizerPlotAxis.XAxis, format);
    }

    /// <summary>
    /// Adds constant on Y axis into plot.
    /// </summary>
    /// <param name="value">Y coordinate.</param>
    /// <param name="format">Constant appearance.</param>
    public void AddConstantY(double value, DataVisualizerConstantFormat format)
    {
        AddConstant(value, VisualizerPlotAxis.YAxis, format);
    }

    /// <summary>
    /// Adds custom marker.
    /// </summary>
    /// <param name="x">X coordinate in real data space.</param>
    /// <param name="y">Y coordinate in real data space.</param>
    /// <param name="shape">Marker shape.</param>
    /// <param name="format">Marker appearance.</param>
    public void AddMarker(double x, double y, DataVisualizerMarkerShape shape, DataVisualizerFormat format)
    {
        // Markers keep insertion order and the coordinates are stored as given, with no range
        // check against the values.
        Markers.Add(new DataVisualizerMarker(x, y, shape, format));
    }

    /// <summary>
    /// Clears values, axes, constants, markers.
    /// </summary>
    public void Clear()
    {
        // Values gets a fresh empty array instead of being cleared in place, so an array passed
        // earlier to AddValues stays untouched.
        Values = Array.Empty<double>();
        // The lists are emptied in place rather than replaced, so any reference a caller already
        // holds to Axes, Constants or Markers sees them empty too.
        Axes.Clear();
        Constants.Clear();
        Markers.Clear();
    }
}
