using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Combines 2 words into a double word and performs the desired operation (MUL or MOD).
    /// IN = left STL word of the double word. FACTOR (DIVISOR for MOD) = right STL word of the double word.
    /// The result is a double word.
    /// </summary>
    internal class ScaleGate : TwoTypedABCOutGate
    {
        /// <summary>
        /// Initializes a new instance of the ScaleGate class.
        /// </summary>
        public ScaleGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

        /// <summary>
        /// The index of operand which holds the divisor/factor and thus
        /// defines the return value of this gate. Please note that this index
        /// doesn't correlate with the ABC letters of MC7+(B=3.inOpReld!)
        /// The MC7+ Op-indexes 1,2,3 has to be used in the implementation of the gate.
        /// </summary>
        protected override int OpIndexB()
        {
            // B and C are swapped relative to their letter order. B is slot 3 and holds the factor
            // or divisor, while C is slot 2.
            return 3;
        }

        /// <summary>
        /// The index which holds the srcType in STL
        /// </summary>
        protected override int OpIndexC()
        {
            // Slot 2 carries the source type. This matches BType returning GetSrcType, with the
            // slot numbers crossing over.
            return 2;
        }

        /// <summary>
        /// The type of the A operand of STL
        /// </summary>
        /// <param name="part">The part</param>
        /// <returns>The type of A</returns>
        protected override TypeClass AType(IFLDPart part)
        {
            // A and C both use the destination type. Only B differs, taking the source type.
            return GetDestType(part);
        }

        /// <summary>
        /// The type of the B operand of STL
        /// </summary>
        /// <param name="part">The part</param>
        /// <returns>The type of B</returns>
        protected override TypeClass BType(IFLDPart part)
        {
            return GetSrcType(part);
        }

        /// <summary>
        /// The type of the C operand of STL (not used - identical with destType)
        /// </summary>
        /// <param name="part">The part</param>
        /// <returns>The type of C</returns>
        protected override TypeClass CType(IFLDPart part)
        {
            return GetDestType(part);
        }

      
        /// <summary>
        /// This method determines whether the MC7 command has to generate another enable as well
        /// as checking for an enable connection. 
        /// For more details, please consult the "Standard Instruction Set STL" document.
        /// </summary>
        /// <returns>True always </returns>
        public override bool AlwaysSetEno()
        {
            // ENO is always generated, whether or not an enable connection exists.
            return true;
        }

        /// <summary>
        /// Generates an ABC MC7 statement from a connection between part and FLDPlusFragment for types with type A size of TypeClass dTyp,
        /// with a PlusOperator op and 2 IIdents aIdent and bIdent as in-operands and and IIdent outIdent
        /// as out-operand.
        /// </summary>
        /// <param name="con">The connection of the part</param>
        /// <param name="frag">The FLDPlusFragment</param>
        /// <param name="dTyp">The TypeClass of the 'D' part</param>
        /// <param name="sTyp">The TypeClass of the 'C' part (in most cases sTyp==dTyp, but there are exceptions, e.g. for shifting)</param>
        /// <param name="op">The PlusOperator</param>
        /// <param name="aIdent">The IIdent for ABC in1</param>
        /// <param name="bIdent">The IIdent for ABC in2</param>
        /// <param name="cIdent">The IIdent for ABC in3</param>
        /// <param name="outIdent">The IIdent for ABC out</param>
        /// <param name="fixedType">The TypeClass (UDReal in general) of the currently active 'D'</param>
        /// <returns></returns>
        protected override IPlusStatement GenABCStatement(IFLDPartConnection con, IFLDPlusFragment frag,
                                                          TypeClass dTyp, TypeClass sTyp, PlusOperator op,
                                                          IReference aIdent, IReference bIdent, IReference cIdent,
                                                          IReference outIdent, TypeClass fixedType)
        {
            // cIdent is passed before bIdent, matching OpIndexB = 3 and OpIndexC = 2. Passing them
            // in NormGate's order would put the factor or divisor into slot 2.
            IPlusStatement st = frag.GeneratesWithType(dTyp, op, con, outIdent, aIdent, cIdent, bIdent);
            // This is applied after generation, so slot 1 holds sTyp while the other slots keep
            // what GeneratesWithType assigned.
            st.Types[1] = sTyp; // "overwrite definition in base class (we may have an conversion for the operand instead of one for the statement)
            return st;
        }
    }
}
