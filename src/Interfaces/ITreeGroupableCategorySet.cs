/*
 * Change set for tree nodes. It lists added nodes, and wraps in RenamedModel the deleted nodes,
 * the renamed nodes and the processes whose images changed.
 */
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Vision.Core.Models;
using GALMEZA.Vision.DB;

namespace GALMEZA.Vision.Core.Interfaces;

public interface ITreeGroupableCategorySet
{
    IEnumerable<ITreeGroupable> AddedNodes { get; }
    IEnumerable<RenamedModel<ITreeGroupable>> DeletedNodes { get; }
    IEnumerable<RenamedModel<ITreeGroupable>> RenamedNodes { get; }
    IEnumerable<RenamedModel<Vprocess>> ImageModifiedNodes { get; }
}
