/*
 * Base of NOKGate. It installs a WireSelectorPartAndReferenceWire and a
 * PartSelectorPartAndNotPart, both built from the family type, and otherwise keeps PreGate's
 * behaviour.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates
{
    internal class OKBaseGate : PreGate
    {
        public OKBaseGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
            PartSelector = new PartSelectorPartAndNotPart(family.Type);
        }
    }
}
