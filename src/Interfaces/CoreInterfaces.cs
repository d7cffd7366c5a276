/*
 * Describes what a chart should draw, as plain data with no drawing code of its own. A
 * DataVisualizerSet holds one series of values together with lists of constant lines and point
 * markers. Each constant and marker carries a DataSetFormat for its look, and a constant may also
 * carry a DataSetAxisFormat. Most format properties are fixed at construction, so changing a style
 * means building a new format object. A set's state changes only through its methods: AddValues
 * replaces the values, the Add and Clear methods edit the two lists, and SetAxesNames sets the
 * axis labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALMEZA.Vision.Core.Interfaces
{
    /// <summary>
    /// Class defining the format of an axis
    /// </summary>
    public class DataSetAxisFormat
    {
        public string Text { get; }
        /// <summary>
        /// The constructor always overwrites this, so the default that takes effect is the
        /// constructor's argument default, 0.
        /// </summary>
        public int AxisIndex { get; } = 0;
        /// <summary>
        /// Min and Max stay null unless passed, and no ordering between them is enforced here.
        /// </summary>
        public double? Min { get; }
        public double? Max { get; }
        public bool Ticks { get; }
        public int FontSize { get; }

        public DataSetAxisFormat(string text = "", int axisIndex = 0, double? min = null, double? max = null, bool ticks = true, int fontSize = 24)
        {
            Text = text;
            AxisIndex = axisIndex;
            Min = min;
            Max = max;
            Ticks = ticks;
            FontSize = fontSize;
        }
    }

    /// <summary>
    /// Class defining the format for a value set, containing parameters such as color, plotting method, and axis
    /// </summary>
    public class DataSetFormat
    {
        /// <summary>
        /// Every instance runs the main constructor, which reassigns all of these, so the
        /// constructor's parameter defaults are what take effect.
        /// </summary>
        public string Text { get; } = "";
        public System.Drawing.Color? Color { get; }
        public System.Drawing.Color? LabelColor { get; }
        public int FontSize { get; } = 10;
        public bool PositionLabel { get; } = false;
        public int LineWidth { get; } = 1;
        public DataSetLineStyle LineStyle { get; } = DataSetLineStyle.Solid;
        public DataSetLabelAlignment Alignment { get; } = DataSetLabelAlignment.LowerCenter;
        /// <summary>
        /// Unlike the other properties, OppositeAxis has a public setter, so it can be changed
        /// after the format is built.
        /// </summary>
        public bool OppositeAxis { get; set; } = false;

        public DataSetFormat(string text = "", System.Drawing.Color? color = null, System.Drawing.Color? labelColor = null, int fontSize = 10, bool positionLabel = false, int lineWidth = 1, DataSetLineStyle lineStyle = DataSetLineStyle.Solid, DataSetLabelAlignment alignment = DataSetLabelAlignment.LowerCenter, bool oppositeAxis = false)
        {
            Text = text;
            Color = color;
            LabelColor = labelColor;
            FontSize = fontSize;
            PositionLabel = positionLabel;
            LineWidth = lineWidth;
            LineStyle = lineStyle;
            Alignment = alignment;
            OppositeAxis = oppositeAxis;
        }

        /// <summary>
        /// Delegates to the main constructor with every argument at its default: a Solid line of
        /// width 1, font size 10, LowerCenter alignment and null colors.
        /// </summary>
        public DataSetFormat() : this(text: "")
        {
        }
    }

    public class DataSetConstantValue
    {
        public double Value { get; }
        public VisualizerAxis Axis { get; }
        public DataSetFormat Format { get; }
        public DataSetAxisFormat AxisFormat { get; }
        /// <summary>
        /// The format is stored as given, including null, and the axis format defaults to null.
        /// </summary>
        public DataSetConstantValue(double value, VisualizerAxis axis, DataSetFormat format, DataSetAxisFormat axisFormat = null)
        {
            Axis = axis;
            Format = format;
            AxisFormat = axisFormat;
            Value = value;
        }
    }

    public class DataSetMarker
    {
        public double X { get; }
        public double Y { get; }
        public DataVisualizerMarkerShape Shape { get; }
        public DataSetFormat Format {get; }

        public DataSetMarker(double x, double y, DataVisualizerMarkerShape shape, DataSetFormat format)
        {
            X = x;
            Y = y;
            Shape = shape;
            Format = format;
        }
    }

    /// <summary>
    /// Class defining a data set with its values, constants and markers
    /// </summary>
    public class DataVisualizerSet
    {
        /// <summary>
        /// Values is null until AddValues is first called.
        /// </summary>
        public double[] Values { get; private set; }
        public List<DataSetConstantValue> Constants { get; private set; }
        public List<DataSetMarker> Markers { get; private set; }
        /// <summary>
        /// Id is fixed at construction and may be null.
        /// </summary>
        public int? Id { get; }
        public string Name { get; private set; }
        public int Position { get; private set; }
        public string XAxisName { get; private set; }
        public string YAxisName { get; private set; }
        public bool Enabled { get; set; }

        public DataVisualizerSet(int? id, string name, int position, bool enabled = true)
        {
            Id = id;
            Name = name;
            Markers = new List<DataSetMarker>();
            Constants = new List<DataSetConstantValue>();
            Position = position;
            Enabled = enabled;
            // Both axis names start as empty strings rather than null.
            XAxisName = YAxisName = string.Empty;
        }

        /// <summary>
        /// Defines the name of the axes of this data set
        /// </summary>
        /// <param name="xname">X axis name</param>
        /// <param name="yname">Y axis name</param>
        public void SetAxesNames(string xname = "", string yname = "")
        {
            XAxisName = xname;
            YAxisName = yname;
        }

        public void AddConstant(double value, VisualizerAxis axis, DataSetFormat format, DataSetAxisFormat axisFormat = null)
        {
            // Each call appends a new constant, so adding the same value twice keeps both entries.
            Constants.Add(new DataSetConstantValue(value, axis, format, axisFormat));
        }

        public void ClearConstants()
        {
            Constants.Clear();
        }

        public void AddMarker(double x, double y, DataVisualizerMarkerShape shape, DataSetFormat format)
        {
            Markers.Add(new DataSetMarker(x, y, shape, format));
        }

        public void ClearMarkers()
        {
            Markers.Clear();
        }

        /// <summary>
        /// Adding values to the data set
        /// </summary>
        /// <param name="values">Value array to be added</param>
        public void AddValues(double[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }
            // ToArray stores a copy, so later edits to the caller's array do not reach the set.
            // Each call replaces the previous values rather than appending: adding three values
            // and then two leaves two.
            Values = values.ToArray();
        }

        /// <summary>
        /// Empties the constants and markers but leaves Values, Name and the axis names unchanged.
        /// </summary>
        public void Clear()
        {
            Constants.Clear();
            Markers.Clear();
        }
    }

    /// <summary>
    /// Defines the line style of the plotted values
    /// </summary>
    public enum DataSetLineStyle
    {
        /// <summary>
        /// None is the zero value, so default(DataSetLineStyle) is None, while DataSetFormat
        /// defaults to Solid.
        /// </summary>
        None = 0,
        Solid,
        Dash,
        DashDot,
        DashDotDot,
        Dot
    }

    /// <summary>
    /// Defines the label alignment on the plot
    /// </summary>
    public enum DataSetLabelAlignment
    {
        /// <summary>
        /// UpperLeft is the zero value, whereas DataSetFormat's default alignment is LowerCenter.
        /// </summary>
        UpperLeft = 0,
        UpperRight,
        UpperCenter,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerRight,
        LowerCenter
    }

    public enum VisualizerAxis
    {
        XAxis = 0,
        YAxis
    }

    public enum DataVisualizerMarkerShape
    {
        /// <summary>
        /// none is the zero value, which is what default(DataVisualizerMarkerShape) gives.
        /// </summary>
        none = 0,
        filledCircle,
        filledSquare,
        openCircle,
        openSquare,
        filledDiamond,
        openDiamond,
        asterisk,
        hashTag,
        cross,
        eks,
        verticalBar,
        triUp,
        triDown,
        filledTriangleUp,
        filledTriangleDown,
        openTriangleUp,
        openTriangleDown,
    }
}
