/*
 * Immutable positional records describe plot axes, constant reference lines and their text and
 * line styling; DataSetConstantValue and DataVisualizerConstant each pair a value and
 * VisualizerPlotAxis with a format record.
 */
using System.Collections.Concurrent;
using System.Drawing;
using Emgu.CV;
using GALMEZA.Utilities;
using GALMEZA.Vision.Models;

namespace GALMEZA.Vision.Core.Models;

/// <summary>
/// Every parameter has a default, so new DataSetAxisFormat() gives axis 0, empty text, a 0 to 0
/// range, and ticks shown at font size 24.
/// </summary>
public record DataSetAxisFormat(
    int AxisIndex = 0,
    string Text = "",
    double MinValue = 0,
    double MaxValue = 0,
    bool ShowTicks = true,
    int FontSize = 24);

/// <summary>
/// AxisFormat is optional and stays null when omitted.
/// </summary>
public record DataSetConstantValue(double Value, VisualizerPlotAxis Axis, DataVisualizerFormat Format,
    DataSetAxisFormat? AxisFormat = null);

public record DataVisualizerFormat(
    string LineText = "",
    Color? LineColor = null,
    Color? LabelColor = null,
    DataSetLineStyle LinePatternStyle = DataSetLineStyle.Solid,
    DataSetLabelAlignment LabelAlignment = DataSetLabelAlignment.LowerCenter,
    bool LabelOppositeAxis = false);

public record DataVisualizerAxis(
    string Title,
    VisualizerPlacement AxisPlacement,
    double MinValue,
    double MaxValue);

public record DataVisualizerConstant(
    VisualizerPlotAxis Axis,
    double Value,
    DataVisualizerConstantFormat Format);

public record DataVisualizerConstantFormat(
    VisualizerPlacement LabelPlacement = VisualizerPlacement.Left,
    DataSetLineStyle DataSetLineStyle = DataSetLineStyle.Solid,
    Color? BackgroundColor = null,
    Color? LabelColor = null);
