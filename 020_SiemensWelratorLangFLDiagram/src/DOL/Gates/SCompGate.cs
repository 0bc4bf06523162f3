using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.ExpressionGeneration;
using Siemens.Welrator.Lang.FLDiagram.TypeHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Either an ident, a constant, or something else. Compare takes two numeric input parameters and
    /// performs the selected comparison. The result of the comparison with a binary signal (0/1) is
    /// saved to the assignment. 0 = not true and 1 = True
    /// </summary>
    internal class SCompGate : BinaryGate
    {
        /// <summary>
        /// Initializes a new instance of the SCompGate class.
        /// </summary>
        public SCompGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

        /// <summary>
        /// Indicates if the results of this gate are only valid if also an jump expression is
        /// inserted, because CPU hardware sets another condition codes in this case than for
        /// RET/CALL instructions.
        /// On CPUs of class 3 not needed because by CPU are set orthogonal results (empty STL call sequence
        /// + RET Jump, in this case)
        /// </summary>
        /// <returns>True if a jump is needed</returns>
        public override bool JumpIsRequiredForENGeneration()
        {
            // A jump is always requested for EN generation of a compare, for every CPU class this
            // code sees.
            return true;
        }

        /// <summary>
        /// For a given FLDPart part and a connection to a FLDWire wire, bot of a family, the TypeClass of this 
        /// wire regarding the specified part connection is calculated. 
        /// The implementation of this member depends on the specified PlusOperator op, that is created
        /// for this wire and part connection.
        /// Therefor the result may differ for the same part but another PlusOperator.
        /// </summary>
        ///<param name="index">The index of the family in the statement</param>
        ///<param name="part">The FLDPart</param>
        ///<param name="totalTypes">Total families</param>
        ///<param name="st">The IPlusStatement</param>
        ///<returns>The found TypeClass</returns>
        public override TypeClass GetPartType(IFLDPart part, int index, int totalTypes, IPlusStatement st)
        {
            // Only indexes 0 and 1 are mapped. Any other index, whatever totalTypes is, yields
            // BadType.
            switch (index)
            {
                case 0: // E_a_Gen: output is always bool in1/in2 are switched somewhere else => code will be correct
                    // for the A parameter we want all REAL numbers to have the type of the other operand.
                    TypeClass type = ((st.Operands[0].Operand as IOperand)).Type.TypeClass;
                    // A REAL operand keeps its own type. Any other operand is given the signed
                    // type that IdentInfo derives from that same operand.
                    if (part.Net.Dependency.IdentInfo.IsAnyReal(type))
                    {
                        return type;
                    }
                    return part.Net.Dependency.IdentInfo.SignedTypeFromIdent(st.Operands[0].Operand);
                case 1:
                    // Index 1 takes the part's source type and ignores the statement.
                    return part.SrcType;
            }

            return TypeClass.BadType;
        }
    }
}
