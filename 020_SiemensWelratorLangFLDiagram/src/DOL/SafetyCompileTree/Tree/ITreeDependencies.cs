/*
 * Declares the internal node and tree contracts: each node exposes its tree, and the tree exposes
 * its root, its FLD net and its internal nodes.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree.Tree
{
	internal interface IClassicNodeInternal : IClassicNode
	{
		IClassicTreeInternal Tree { get; }
		/// <summary>
		/// Init receives a map from FLD nodes to internal classic nodes, so a node can look up the
		/// classic node created for any FLD node in that map.
		/// </summary>
		void Init(IFLDNode source, IDictionary<IFLDNode, IClassicNodeInternal> fldToClassicNodes);
	}

	internal interface IClassicTreeInternal
	{
		IClassicNode Root { get; }
		IFLDNet Net { get; }
		IEnumerable<IClassicNodeInternal> ClassicNodes { get; }
		void FreeAllocatedNativeTemps(IPlusStatement lastStatementUsingTemps = null);
	}
}
