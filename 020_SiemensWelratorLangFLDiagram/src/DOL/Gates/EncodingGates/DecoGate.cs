  using System;

  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.EncodingGates
{
    /// <summary>
    /// Decode box; its statements report the part's own source type first and its unsigned
    /// counterpart second.
    /// </summary>
    internal class DecoGate : UnaryTypedGate
    {
        public DecoGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Part and wire selectors are replaced only for unary families; other families keep
            // what the base constructor set.
            if (family.Type == FamilyType.Unary)
            {
                this.PartSelector = new FldPartsVector.PartSelectorPartAndNotPart(family.Type);
                this.WireSelector = new FldPartsVector.WireSelectorWireAndNotWire(family.Type);
            }
        }


        public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, PlcLanguages.BlockLogic.IPlusStatement st)
        {
            // the number of statements for this part depends on the type.
            switch (index)
            {
                case 0:
                    // 1st statement is type of the part i.e. "BYTE#" or "WORD#
                    return part.SrcType;
                case 1:
                    // 2nd is "U#"
                    return part.Net.Dependency.IdentInfo.UnsignedTypeFromType(part.SrcType);
                // Any index past the second has no type of its own, so callers get Undefined
                // instead of an exception.
                default:
                    return TypeClass.Undefined;
            }
        }
    }
}
