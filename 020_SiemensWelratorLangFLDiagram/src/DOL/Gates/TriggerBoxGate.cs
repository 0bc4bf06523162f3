/*
 * Generates code for a trigger box: each input connection becomes an input statement, and the body
 * becomes a bit-only trigger-box statement for the connection on the compile pin. The gate counts
 * as a single node, takes its sanity check from the factory's trigger-box check, and classifies
 * wires by the part their first connection leaves from.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    internal class TriggerBoxGate : BoxGate
    {
        public TriggerBoxGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Replaces the wire selector from the base with one built from the family's type, so
            // family must not be null here.
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            return factory.GetTriggerBoxGateCheck();
        }

        protected override void ParseInputCon(IFLDPartConnection con, IFLDPlusFragment frag)
        {
            PlusGenerator.PlusGenerator.GenerateInputStatement(con, frag);
        }

        protected override void ParseBody(IFLDNode current, IFLDPlusFragment frag)
        {
            // The result of TryGetConnection is not checked, so TriggerBoxBitOnly receives
            // whatever the lookup left in resPartCon.
            current.Part.AccessHelper.TryGetConnection(this.PlusCompilePin(), out IFLDPartConnection resPartCon);

            PlusGenerator.PlusGenerator.TriggerBoxBitOnly(resPartCon, frag);
        }

        /// <summary>
        /// One node is reported whatever the part attributes hold.
        /// </summary>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            return 1;
        }

        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire wire)
        {
            // Only the wire's first connection is inspected, and only when it is a part connection
            // on the Out pin; an empty wire or a first connection on any other pin gives None.
            if (wire.AccessHelper.ConnectionCount >= 1 && wire.Connections[0] is IFLDPartConnection && ((IFLDPartConnection)wire.Connections[0]).UId.Name == PinNames.Out)
            {
                // For example, a wire leaving the Out pin of a Not part gives
                // Wire_outOfTheNegation, and one leaving the Out pin of any other gate gives
                // Wire_outOfThePart.
                if (((IFLDPartConnection)(wire.Connections[0])).Part.GateFacade.GateType == GateTypeInternal.Not)
                    return OrigFldContentPartsType.Wire_outOfTheNegation;
                else
                    return OrigFldContentPartsType.Wire_outOfThePart;
            }
            return OrigFldContentPartsType.None;
        }
    }
}
