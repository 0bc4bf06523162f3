/*
 * A typed unary box gate for math, conversion and string-length operations that can work out its
 * result status for debugging. CanCalculateRlo lists the gate types that CalculateRlo can handle,
 * and CalculateRlo sends each of those types to a matching method of the fragment's part-status
 * calculator. Any other type makes CalculateRlo throw, so callers should check CanCalculateRlo
 * first. New part attributes come from the generic templated builder.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
	internal class UnaryTypedGate : EnBoxGate, IFLDUnaryTypedGate
    {
        public UnaryTypedGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Only the Unary family gets selectors that tell a part apart from its negated part;
            // other families keep the selectors set by the base.
            if (family.Type == FamilyType.Unary)
            {
                this.PartSelector = new PartSelectorPartAndNotPart(family.Type);
                this.WireSelector = new WireSelectorWireAndNotWire(family.Type);
            }
        }
        /// <summary>
        /// These 19 types are exactly the cases handled in CalculateRlo, so a type added to or
        /// removed from one list must be changed in the other, or CalculateRlo will throw for a
        /// type reported as supported.
        /// </summary>
        public bool CanCalculateRlo()
        {
            return this.Type == GateTypeInternal.Abs
                || this.Type == GateTypeInternal.Acos
                || this.Type == GateTypeInternal.Asin
                || this.Type == GateTypeInternal.Atan
                || this.Type == GateTypeInternal.Cos
                || this.Type == GateTypeInternal.Enco
                || this.Type == GateTypeInternal.Exp
                || this.Type == GateTypeInternal.Frac
                || this.Type == GateTypeInternal.Ln
                || this.Type == GateTypeInternal.Neg
                || this.Type == GateTypeInternal.Sin
                || this.Type == GateTypeInternal.Sqr
                || this.Type == GateTypeInternal.Sqrt
                || this.Type == GateTypeInternal.Tan
                || this.Type == GateTypeInternal.S_Conv
                || this.Type == GateTypeInternal.Deco
                || this.Type == GateTypeInternal.Swap
                || this.Type == GateTypeInternal.Len
                || this.Type == GateTypeInternal.Inv;
        }
        /// <summary>
        /// Most calculator calls take the type class, then outValue, then inValue, which is the
        /// reverse of this method's parameter order.
        /// </summary>
        public IDebugOperand CalculateRlo(IFLDPlusFragment frag, TypeClass type, IConvertibleOperand inValue, IConvertibleOperand outValue)
        {
            switch (this.Type)
            {
                case GateTypeInternal.Abs:
                    return frag.PartStatusCalculator.CalculateAbs(type, outValue, inValue);

                case GateTypeInternal.Neg:
                    return frag.PartStatusCalculator.CalculateNeg(type, outValue, inValue);

                case GateTypeInternal.Enco:
                    return frag.PartStatusCalculator.CalculateEnco(type, outValue, inValue);

                case GateTypeInternal.Sin:
                case GateTypeInternal.Cos:
                case GateTypeInternal.Tan:
                case GateTypeInternal.Asin:
                case GateTypeInternal.Acos:
                case GateTypeInternal.Atan:
                case GateTypeInternal.Sqr:
                case GateTypeInternal.Sqrt:
                case GateTypeInternal.Ln:
                case GateTypeInternal.Exp:
                case GateTypeInternal.Frac:
                    // Eleven real-valued functions share one calculator method, which is told the
                    // type class but not which function applies.
                    return frag.PartStatusCalculator.CalculateUnaryRealOperation(type, outValue, inValue);

                case GateTypeInternal.Len:
                    return frag.PartStatusCalculator.CalculateStrLen(type, outValue, inValue);

                case GateTypeInternal.Inv:
                case GateTypeInternal.Swap:
                case GateTypeInternal.Deco:
                case GateTypeInternal.S_Conv:
                    // The conversion-like types pass no type class and list the operands with the
                    // input first and the output second, unlike the calls above.
                    return frag.PartStatusCalculator.CalculateByConverts(new[] { inValue, outValue });

                default:
                    // For example, a gate of a type not listed above that reaches this point ends
                    // with an ArgumentException naming its type.
                    throw new ArgumentException(string.Format("The GateType '{0}' is not supported for UnaryTypedGate", this.Type));
            }
        }
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // partUID is not used; the attributes depend only on the net.
            return this.GetNewGenericTemplatedPartAttributes(net);
        }
    }
}
