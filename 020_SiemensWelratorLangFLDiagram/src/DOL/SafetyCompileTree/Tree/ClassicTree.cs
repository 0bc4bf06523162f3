/*
 * Builds a classic tree from an FLD tree. WrapNode walks the FLD nodes recursively from the root
 * and creates one ClassicNode per node in a map. Only after the walk is complete does the
 * constructor call Init on each node, so every link is resolved against the full map. ClassicNodes
 * keeps a list of all created nodes. FreeAllocatedNativeTemps clears the net's native temp flags
 * and detaches Net and Root.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree.Tree {
    internal class ClassicTree : IClassicTreeInternal {
        public IClassicNode Root { get; private set; }
        public IFLDNet Net { get; private set; }

        public IEnumerable<IClassicNodeInternal> ClassicNodes { get; private set; }

        private ClassicTree(IFLDTree tree) {
            if (tree == null) {
                throw new ArgumentNullException(nameof(tree));
            }

            Net = tree.Net;

            IDictionary<IFLDNode, IClassicNodeInternal> fldToClassicNodes = new Dictionary<IFLDNode, IClassicNodeInternal>();

            Root = WrapNode(tree.Root, fldToClassicNodes);

            // Init runs after the whole walk because a node may link to a parent or sibling that
            // was wrapped later.
            foreach (var pair in fldToClassicNodes) {
                pair.Value.Init(pair.Key, fldToClassicNodes);
            }

            ClassicNodes = fldToClassicNodes.Values.ToList();
        }

        public static IClassicTreeInternal Create(IFLDTree tree) {
            return new ClassicTree(tree);
        }

        private IClassicNode WrapNode(IFLDNode node, IDictionary<IFLDNode, IClassicNodeInternal> fldToClassicNodes) {
            if (node == null) {
                return null;
            }

            if (fldToClassicNodes == null) {
                throw new ArgumentNullException(nameof(fldToClassicNodes));
            }

            // A node already in the map is returned as it is, so a node reached twice is wrapped
            // once and not walked again. A null root yields a null Root and an empty ClassicNodes.
            if (fldToClassicNodes.ContainsKey(node)) {
                return fldToClassicNodes[node];
            }

            var refNode = ClassicNode.Create(this);
            fldToClassicNodes.Add(node, refNode);

            foreach (var son in node.GetSonNodes()) {
                WrapNode(son, fldToClassicNodes);
            }

            return refNode;
        }

        public void FreeAllocatedNativeTemps(IPlusStatement lastStatementUsingTemps = null) {
            // Does its work only once, because Net and Root are set to null after clearing and
            // later calls then do nothing. When a statement is given, ClearNativeFlags receives
            // it; otherwise ClearNativesConvertOnly is used.
            if (Net != null && Root != null) {
                if (lastStatementUsingTemps != null) {
                    Net.TempIdentContainer.ClearNativeFlags(lastStatementUsingTemps);
                } else {
                    Net.TempIdentContainer.ClearNativesConvertOnly();
                }

                Net = null;
                Root = null;
            }
        }
    }
}
