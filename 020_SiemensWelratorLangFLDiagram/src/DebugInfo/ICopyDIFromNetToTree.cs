/*
 * Copies debug information from network elements onto tree nodes. Each overload takes a different
 * source: a wire, a part, a negated connection, a reference, or all of these at once.
 * CopyLogicChildDIToNode works on a whole tree. The last two methods cover AND nodes that are
 * inserted or created next to contacts, including the transfer of negation. Every method returns a
 * bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface ICopyDIFromNetToTree
  {
    bool CopyLogicChildDIToNode(IFLDTree tree);
    bool CopyDIToNode(IFLDNode node, IFLDWire w, IFLDPart p, IFLDPartConnection negatedConnection, IFLDReference operand);
    bool CopyDIToNode(IFLDNode node, IFLDPartConnection negatedConnection);
    bool CopyDIToNode(IFLDNode node, IFLDPart part);
    bool CopyDIToNode(IFLDNode node, IFLDWire wire);
    bool CopyDIToNode(IFLDNode node, IFLDReference reference);
    bool CopyDIToNode_GetInsertedAnd_TransferNegation(IFLDNode and, IFLDNode sonNode);
    bool CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(IFLDNode contactNode, IFLDNode andNode);
  }
}
