  /*
   * Describes an encoding gate whose part types are reported per statement index: the unsigned
   * counterpart of the part's source type first, then the source type itself, the reverse of the
   * decoding gate's order. Unary families also get part/not-part and wire/not-wire selectors.
   */
  using System;

  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.EncodingGates
{
    internal class EncoGate : UnaryTypedGate
    {
        public EncoGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Only unary families swap in these selectors; other family types keep whatever the
            // base constructor set.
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
                    // First type is 'U#'
                    return part.Net.Dependency.IdentInfo.UnsignedTypeFromType(part.SrcType);
                case 1:
                    // 2nd is "WORD#"
                    return part.SrcType;
                // Any index other than 0 or 1, for example 2, yields TypeClass.Undefined.
                default:
                    return TypeClass.Undefined;
            }

        }
    }
}
