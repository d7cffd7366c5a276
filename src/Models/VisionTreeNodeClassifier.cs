/*
 * Sorts the process entries of one selected model into added, deleted, renamed and image-modified
 * sets by reading their change trackers. The constructor must load the trackers first, because
 * every set is computed from the two tracker fields. Each process tracker is also re-wrapped as an
 * ITreeGroupable tracker so the generic sets can draw from one list. Deleted processes without a
 * parent get the selected model as explicit parent before they are returned.
 */
using System.Collections.Generic;
using System.Linq;
using GALMEZA.CommonModels;
using GALMEZA.CommonModels.Interfaces;
using GALMEZA.Vision.Core.Interfaces;
using GALMEZA.Vision.DB;
using GALMEZA.Vision.DB.Services;
using System.Threading.Tasks;

namespace GALMEZA.Vision.Core.Models
{
    public class VisionTreeNodeClassifier : ITreeGroupableCategorySet
    {
        public IEnumerable<ITreeGroupable> AddedNodes { get; private set; }
        public IEnumerable<RenamedModel<ITreeGroupable>> DeletedNodes { get; private set; }
        public IEnumerable<RenamedModel<ITreeGroupable>> RenamedNodes { get; private set; }
        public IEnumerable<RenamedModel<Vprocess>> ImageModifiedNodes { get; private set; }

        private Vmodel _rootNode;
        private IEnumerable<ElementTracker<Vprocess>> _processesEntries;
        private IEnumerable<ElementTracker<ITreeGroupable>> _allStateNodes;

        public VisionTreeNodeClassifier(VDatabaseService vcontext, Vmodel selectedModel)
        {
            Initialize(vcontext, selectedModel);

            AddedNodes = GetNewNodes();
            DeletedNodes = GetDeletedNodes();
            RenamedNodes = GetRenamedNodes();
            ImageModifiedNodes = GetImageModifiedNodes();
        }
        private void Initialize(VDatabaseService vcontext, Vmodel selectedModel)
        {
            _processesEntries = vcontext.GetElementTrackerSet<Vprocess>(e => e.Entity.VmodelId == selectedModel.Id);
            _rootNode = selectedModel;
            List<ElementTracker<ITreeGroupable>> allStateNodes = new();
            allStateNodes.AddRange(CastToITreeGroupable<Vprocess>(_processesEntries));
            _allStateNodes = allStateNodes;
        }

        private IEnumerable<ITreeGroupable> GetNewNodes()
        {
            // Returns a lazy query, so the Added filter runs again each time AddedNodes is
            // enumerated.
            return _allStateNodes.Where(e => e.State == ElementState.Added).Select((sn) => sn.CurrentData);
        }
        private IEnumerable<RenamedModel<Vprocess>> GetImageModifiedNodes()
        {
            // Any state other than Added qualifies, deleted entries included, when the process has
            // an explicit reference path or at least one explicit capture path.
            return _processesEntries.Where(sn => sn.State != ElementState.Added && (sn.CurrentData.HasExplicitReferencePath || sn.CurrentData.ExplicitCapturePaths.Count > 0)).Select((sn) => ToRenamedModel(sn));

        }

        /// <summary>
        /// Only Modified trackers count, and only when the current and original names differ under
        /// string.Compare's culture-sensitive, case-sensitive rules. For example, Cam1 to cam1
        /// counts as a rename.
        /// </summary>
        private IEnumerable<RenamedModel<ITreeGroupable>> GetRenamedNodes()
        {
            //only need to count when there is a difference in name.


            return _allStateNodes.Where((sn) => sn.State == ElementState.Modified && !(string.Compare(sn.CurrentData.Name, sn.OriginalData.Name) == 0)).Select((sn) => ToRenamedModel(sn));
        }
        public static RenamedModel<T> ToRenamedModel<T>(ElementTracker<T> treeNodeTracker) where T : class, ITreeGroupable
        {
            // OldName comes from the original data, so for a renamed or deleted node it is the
            // name before the change.
            return new RenamedModel<T>(treeNodeTracker.CurrentData, treeNodeTracker.OriginalData.Name);
        }
        private IEnumerable<RenamedModel<ITreeGroupable>> GetDeletedNodes()
        {
            IEnumerable<RenamedModel<Vprocess>> deletedProcessNodes = _processesEntries.Where(sn => sn.State == ElementState.Deleted).Select((sn) => ToRenamedModel(sn));

            // Nodes without a ParentNode get the root model as explicit parent. The deleted query
            // is enumerated again when it is copied into the list below.
            FillExplicitParentNodes(deletedProcessNodes);

            List<RenamedModel<ITreeGroupable>> deletedElements = new();
            deletedElements.AddRange(CastToITreeGroupable(deletedProcessNodes));

            return deletedElements;
        }

        private void FillExplicitParentNodes(IEnumerable<RenamedModel<Vprocess>> deletedProcessNodes)
        {
            // Each iteration writes only its own node and only reads the root, so iterations share
            // no mutable state.
            Parallel.ForEach(deletedProcessNodes, processNode =>
            {
                if (processNode.Model.ParentNode is null)
                {
                    processNode.Model.ExplicitParentNode = _rootNode;
                }
            }
            );
        }
        /// <summary>
        /// Lazily re-wraps each tracker with the same current data, state and original data, typed
        /// as ITreeGroupable.
        /// </summary>
        private static IEnumerable<ElementTracker<ITreeGroupable>> CastToITreeGroupable<T>(IEnumerable<ElementTracker<T>> treeNodes) where T : class, ITreeGroupable
        {
            foreach (var treeNodeTracker in treeNodes)
            {
                yield return new ElementTracker<ITreeGroupable>(
                    treeNodeTracker.CurrentData,
                    treeNodeTracker.State,
                    treeNodeTracker.OriginalData);
            }
        }
        /// <summary>
        /// RenamedModel is a generic class and therefore invariant, so a RenamedModel of Vprocess
        /// cannot be used as one of ITreeGroupable without this copy.
        /// </summary>
        private static IEnumerable<RenamedModel<ITreeGroupable>> CastToITreeGroupable<T>(IEnumerable<RenamedModel<T>> treeNodes) where T : class, ITreeGroupable
        {
            foreach (var treeNode in treeNodes)
            {
                yield return new RenamedModel<ITreeGroupable>(
                    treeNode.Model,
                    treeNode.OldName);
            }
        }
    }
}
