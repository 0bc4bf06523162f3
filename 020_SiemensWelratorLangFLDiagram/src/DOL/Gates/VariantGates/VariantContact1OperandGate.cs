/*
 * A contact gate with generic templated part attributes, a fixed source type name and a one-to-one
 * mapping from son number to family pin number.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates
{
    /// <summary>
    /// Variant contact gate with one operand.
    /// </summary>
    internal class VariantContact1OperandGate : VariantContactBaseGate
    {
        public VariantContact1OperandGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }

        public override string SrcTypeName
        {
            get
            {
                // The same fixed name is reported for the source type whatever the part.
                return "var_type";
            }
        }

        /// <summary>
        /// Son numbers map to pin numbers one to one: son 0 is pin 0 and son 1 is pin 1.
        /// </summary>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            return sonNumber;
        }
    }//class
}//namespace
