/*
 * Holds two editable margins, one for outer items and one for inner items.
 */
namespace GALMEZA.Vision.Core.Interfaces;

public interface IBoxMargins
{
    double OuterItemsMargin { get; set; }
    double InnerItemsMargin { get; set; }
}
