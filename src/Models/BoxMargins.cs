using GALMEZA.Vision.Core.Interfaces;


namespace GALMEZA.Vision.Core.Models {
    /// <summary>
    /// Represents the concept of a container structure that has children with margins between it and between its parent.
    /// </summary>
    public class BoxMargins : IBoxMargins {
        /// <summary>
        /// The outer margin is used to define the offset between the border of a container to its children. Likely used on a descendibleRoi.
        /// </summary>
        /// <remarks>Likely used on the container element</remarks>
        public double OuterItemsMargin { get; set; }
        /// <summary>
        /// The inner margin is used to define the singular margin between all children of a container. This margin value controls how much space is between each child to itself (except to its immediate neighboors).
        /// </summary>
        /// <remarks>Likely used on the contained elements</remarks>
        public double InnerItemsMargin { get; set; }

        /// <summary>
        /// Both margins default to zero, meaning there is no spacing between the container and its
        /// children or among the children themselves.
        /// </summary>
        public BoxMargins() {
            OuterItemsMargin = 0;
            InnerItemsMargin = 0;
        }
    }
}
