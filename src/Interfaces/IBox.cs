/*
 * Contract for a box that sits in a parent-child tree and can be shifted by offsets or resized
 * along chosen X and Y sides by a point delta. Right and Bottom have no setters, so position and
 * size change only through Left, Top, ItemWidth, ItemHeight or these calls. In AddOffset the
 * vertical offset comes before the horizontal one.
 */
using GALMEZA.CommonModels.Geometry;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface IBox
{
    double Left { get; set; }
    double Top { get; set; }
    double Right { get; }
    double Bottom { get; }
    double ItemWidth { get; set; }
    double ItemHeight { get; set; }
    void AddOffset(double topOffset, double leftOffset, bool applyOnChildren);
    void ApplyResize(RectangularXResizeType xType, RectangularYResizeType yType, GALMEZA.CommonModels.Geometry.PointD delta);
    IEnumerable<IBox> GetChildren();
    bool HasChildren();
    IBox GetParent();
    void SetParent(object parent);
}
