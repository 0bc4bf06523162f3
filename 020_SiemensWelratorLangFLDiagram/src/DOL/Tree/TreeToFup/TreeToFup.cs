/*
 * Drives the conversion of a network's node tree into FBD parts and wires. ToFup runs its steps in
 * a fixed order inside scopes that reserve ids from the tree and wrap debug information, and each
 * checked step runs only if every earlier one succeeded. Hijack lets this tree take over a root
 * node, along with the network label of that node's current tree.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.Extensions;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup
{
    internal class TreeToFup : Tree, IFLDTreeToFup
    {
        public TreeToFup(IFLDNet net)
            : base(net)
        {
        }

        public bool ToFup(bool plusTargetForSanityCheck)
        {
            var retVal = true;
            using (new ReserveUIdsFromTree(Net, this))
            using (var debugInformationWrapper = new DebugInformationWrapper(Net))
            {
                if (retVal)
                    retVal = debugInformationWrapper.TreeToFupBegin();

                // The label reference is created whenever a network label exists, whatever the
                // debug begin step returned.
                if (NetworkLabel != null)
                {
                    NetworkLabel.CreateFLDRefFromAwlRef(Net,
                        OperandReferenceType.Label);
                }

                if (retVal)
                    retVal = SanityCheckForTree();

                if (retVal)
                {
                    // ToPart gets a sanity check set up from the plus-target flag, and ToWire then
                    // connects the parts built from the same root.
                    ITreeSanityCheck treeSanityCheck = new TreeSanityCheck(
                        plusTargetForSanityCheck);

                    retVal = Root.ToPart(0, treeSanityCheck);
                }

                if (retVal)
                    retVal = Root.ToWire(0);

                if (retVal)
                {
                    // The unconnected-connection check runs with the network language set to FBD,
                    // and the previous language is put back right after it.
                    var actualLanguage = Net.Language;
                    Net.Language = ProgrammingLanguage.FBD;
                    var checkUnconnectedConnections = new CheckUnconnectedConnections(Net, true);
                    var checkResult = checkUnconnectedConnections.Check();
                    Net.Language = actualLanguage;
                    checkResult.ErrorExists();
                }

                if (retVal)
                    retVal = debugInformationWrapper.TreeToFupEnd();
            }

            return retVal;
        }

        public IFLDTree Hijack(IFLDNode root)
        {
            if (root == null)
                throw new ArgumentNullException("root");
            // The label is copied before Root is replaced and before the node is told about its
            // new tree, so it still comes from the node's old tree.
            NetworkLabel = root.Tree.NetworkLabel;
            Root = root;
            root.Hijack(this);
            return this;
        }


        /// <summary>
        /// The tree passes only when the root has no node to its right.
        /// </summary>
        private bool SanityCheckForTree()
        {
            var retVal = true;
            if (Root.Right != null)
                retVal = false;
            return retVal;
        }
    }
}
