/*
 * Builds the list of safety-editor leaves and turns them into tree nodes. CreateLeafs starts a
 * fresh list with the general leaf and the add-runtime-group leaf. It then calls the
 * CreateLeafsInternal hook, where subclasses append their own leaves, and the list order becomes
 * the tree-node order. CreateLeafs must run before CreateTreeNodes or Dispose, because both read
 * m_AllLeafs.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
    internal abstract class LeafCreatorBase : ILeafCreator
    {
        /// <summary>
        /// Shared with subclasses, which append to it from CreateLeafsInternal; null until
        /// CreateLeafs runs.
        /// </summary>
        protected List<IFailsafeLeaf> m_AllLeafs;

        protected ISafetyView SafetyView { get; }

        internal LeafCreatorBase(ISafetyView safetyView)
        {
            SafetyView = safetyView;
        }

        public void CreateLeafs(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider, IRuntimegroupLogic runtimegroupLogic, IFailsafeBlockTableFilter failsafeBlockTableFilter, ControlCommandMediator controlCommandMediator)
        {
            // A new list is assigned on each call, so a second call replaces the leaves held from
            // the first.
            m_AllLeafs = new List<IFailsafeLeaf>
            {
                new FailsafeGeneralLeaf(SafetyView, onlineEventProvider, controlCommandMediator),
                new AddFailsafeRuntimegroupLeaf(SafetyView, controlCommandMediator)
            };
            CreateLeafsInternal(signatureGridLogic, runtimegroupLogic, failsafeBlockTableFilter, controlCommandMediator);
        }

        /// <summary>
        /// The base version adds nothing, which leaves only the two common leaves; the arguments
        /// are passed on for overrides.
        /// </summary>
        protected virtual void CreateLeafsInternal(ISignatureGridLogic signatureGridLogic, IRuntimegroupLogic runtimegroupLogic, IFailsafeBlockTableFilter failsafeBlockTableFilter, ControlCommandMediator controlCommandMediator)
        {
        }

        public IEnumerable<TreeNode> CreateTreeNodes()
        {
            List<TreeNode> treeNodes = new List<TreeNode>();
            foreach (IFailsafeLeaf failsafeLeaf in m_AllLeafs)
            {
                treeNodes.Add(CreateTreeNode(failsafeLeaf));
            }
            return treeNodes;
        }

        public void Dispose()
        {
            // Disposes each leaf, then clears the list, so a later CreateTreeNodes call yields no
            // nodes.
            foreach (IFailsafeLeaf failsafeLeaf in m_AllLeafs)
            {
                failsafeLeaf.Dispose();
            }
            m_AllLeafs.Clear();
        }

        private TreeNode CreateTreeNode(IFailsafeLeaf failsafeLeaf)
        {
            // Each node carries the leaf itself and its node type, and shows the leaf's Heading as
            // its text.
            return new TreeNode(failsafeLeaf, failsafeLeaf.TreeViewNodeType)
            {
                MultiLanguageText = failsafeLeaf.Heading,
            };
        }
    }
}
