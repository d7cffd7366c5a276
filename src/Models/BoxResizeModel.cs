/*
 * Immutable resize request: the box to change, which vertical and horizontal edge moves, and an
 * Evenly flag, all fixed at construction.
 */
using GALMEZA.Vision.Core.Interfaces;


namespace GALMEZA.Vision.Core.Models {
    public class BoxResizeModel : IBoxResizeModel {
        public IBox ResizeableItem { get; }
        public RectangularYResizeType YType { get; }
        public RectangularXResizeType XType { get; }
        public bool Evenly { get; }

        public BoxResizeModel(IBox item, RectangularYResizeType yType, RectangularXResizeType xType, bool evenly) {
            XType = xType;
            YType = yType;
            ResizeableItem = item;
            Evenly = evenly;
        }
    }
}
