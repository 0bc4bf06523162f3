/*
 * Implements a gate that selects plain and negated parts and wires and reports neither logical
 * operators nor debug-info evaluation. CheckNode rejects every node with error number 12, which
 * carries the gate type name. The EN pin is refused as a connection target, while other pins
 * follow the base rules.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates
{
    internal class FlagGate : PreGate
    {
        public FlagGate(DOLPrivate.FLDInterface.IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            WireSelector = new WireSelectorWireAndNotWire(family.Type);
            PartSelector = new PartSelectorPartAndNotPart(family.Type);

        }

        public override bool HasLogicalOperators(IFLDPart part)
        {
            return false;
        }

        public override bool CanBeCalculatedByDebugInfo(TypeClass srcType)
        {
            return false;
        }

        public override ErrorMessage CheckNode(IFLDNode current)
        {
            // The message's only argument is the node's gate type as text.
            ErrorMessage errorMsg = new ErrorMessage(null, 12, new string[]
            {
                current.GateType.ToString()
            });
            if (errorMsg == null)
            {
                errorMsg = current.Gate.CheckSubNodes(current);
            }
            return errorMsg;
        }

        public override bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
        {
            if (pinID == null)
            {
                throw new System.ArgumentNullException("pinID");
            }
            // A null pinID throws ArgumentNullException; any pin other than EN is decided by
            // PreGate.
            if (pinID.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EN)
            {
                return false;
            }
            return base.IsPinConnectable(pinID);
        }
    }
}
