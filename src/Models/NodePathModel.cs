/*
 * Pairs a tree node with a category and an optional nest number, all fixed at construction.
 */
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.CommonModels.Interfaces;

namespace GALMEZA.Vision.Core.Models
{
    public class NodePathModel : INodePathModel
    {
        public int? Nest { get; }
        public ITreeGroupable Node { get; }
        public NodeCategory Category { get; }
        public NodePathModel(ITreeGroupable node, NodeCategory category, int? nest = null)
        {
            Nest = nest;
            Node = node;
            Category = category;
        }
        /// <summary>
        /// Shortcut for a node in the References category with no nest value.
        /// </summary>
        public static NodePathModel GetReferencePathModel(ITreeGroupable node)
        {
            return new NodePathModel(node, NodeCategory.References);
        }
    }
}
