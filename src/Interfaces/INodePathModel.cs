/*
 * Path entry for a tree node: an optional nest number, the node and its category.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Vision.Core.Models;

namespace GALMEZA.Vision.Core.Interfaces;

public interface INodePathModel
{
    int? Nest { get; }
    ITreeGroupable Node { get; }
    NodeCategory Category { get; }
}
