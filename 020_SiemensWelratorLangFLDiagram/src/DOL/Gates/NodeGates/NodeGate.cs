/*
 * Acts as the shared base of the node gates in this namespace, which derive from it directly or
 * through MultiRootNodeGate. The only behaviour it adds to Gate is that GetPinID returns null for
 * every target type, son number and attribute set, so no node gate yields a pin ID.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    // Base class for all gates for function diagram nodes.
    internal class NodeGate : Gate
    {
        public NodeGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) { }

        // Nodes have no pin ids.
        public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
        {
            return null;
        }
    }
}
