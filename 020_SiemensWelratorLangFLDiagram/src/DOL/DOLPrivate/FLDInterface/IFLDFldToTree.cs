/*
 * Declares the tree builder that works on a net's parts. It keeps lists of root nodes, bails and
 * unresolved wire nodes, and offers several ToTree variants with bool results.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDFldToTree : IFLDTree
    {
        IList<IFLDNode> Roots { get; }
        IList<IFLDNode> Bails { get; }
        IList<IFLDNode> UnresolvedNodesOfWires { get; }
        
        bool ToConvertTree();
        bool ToCompileTree();
        bool ToPlusCompileTree();
        /// <summary>
        /// The three flags select a check-only run, a convert run and a plus-target sanity check
        /// within one call.
        /// </summary>
        bool ToTree( bool checkOnly, bool convertTree, bool plusTargetForSanityCheck );
        bool ConvertCheckTreeToFullTree();
        IFLDNode NewNode(GateTypeInternal gateType, FamilyType familyType);
        bool CopyDIToNode(IFLDNode node, IFLDPartConnection negatedConnection);
        bool CopyDIToNode(IFLDNode node, IFLDReference reference);
    }
}
