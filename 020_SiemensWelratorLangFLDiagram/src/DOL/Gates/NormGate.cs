using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Peforms a norm operation on signal 2 at the selected len. Count specifies the number of
    /// bits for norm. The 16 bits from MAR1 automatically become the first norm address. The
    /// count bits that follow become consecutive bits. When the maximum norm range has been
    /// reached, the operation continues in the range of the initial bits.
    /// If ENO = TRUE, you can process the result of the norm operation in MAR1.
    /// </summary>
    internal class NormGate : TwoTypedABCOutGate
    {
        /// <summary>
        /// Initializes a new instance of the NormGate class.
        /// </summary>
        public NormGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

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
            // The operands are passed in A, B, C order after the output. ScaleGate passes C before
            // B, so the two overrides are not interchangeable.
            IPlusStatement st = frag.GeneratesWithType(dTyp, op, con, outIdent, aIdent, bIdent, cIdent);
            // This must run after the statement exists. Only slot 1 changes, and the other slots
            // keep whatever GeneratesWithType assigned for dTyp.
            st.Types[1] = sTyp; // "overwrite definition in base class (we may have an conversion for the operand instead of one for the statement)
            return st;
        }
    }
}
