/*
 * Holds immutable line and label styling for one data set; every setting has a default, so
 * DataSetFormat() alone is valid.
 */
using System.Drawing;

namespace GALMEZA.Vision.Core.Models
{
    public record DataSetFormat(string LineText = "", Color? LineColor = null, Color? LabelColor = null, int LabelFontSize = 12,
        int LineWidth = 2, DataSetLineStyle LinePatternStyle = DataSetLineStyle.Solid, DataSetLabelAlignment LabelAlignment = DataSetLabelAlignment.LowerCenter,
        bool LabelOppositeAxis = false);
}
