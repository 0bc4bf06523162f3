using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the blockinstruction NOT_ELEMENTS_TYPE.
    /// </summary>
    internal class Not_Elements_Type : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Not_Elements_Type(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }
        #endregion

        #region Proeprties

        /// <summary>
        /// Must be implemented by derived classes
        /// One-Operand instructions should return False. 
        /// </summary>
        internal override bool IsENORelevant
        {
            get
            {
                return false;
            }
        }
        #endregion Properties

        #region Methods for Generating codes
        /// <summary>
        /// Generates the Instruction Statements for the MC7+ backend
        /// </summary>
        /// <param name="instructionCompilerStatementList">List of PLUS Operators</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement localInstruction = null;
            IReference variantIdent;
            IReference structIdent;
            int outParamCount = 0;

            // The operands may come in either order; the one with type class VARIANT is taken as
            // the variant.
            if (ActualValues[0].Operand.AsIOperand().Type.TypeClass == TypeClass.T_Variant)
            {
                variantIdent = ActualValues[0];
                structIdent = ActualValues[1];
            }
            else
            {
                variantIdent = ActualValues[1];
                structIdent = ActualValues[0];
                // When the variant is second, the parameter check inspects index 1.
                outParamCount = 1;
            }

            if (CheckParameters(instructionCompilerStatementList, new int[] { outParamCount }))
            {
                InstructionCompilerReference newIndexIdent = new InstructionCompilerReference(
                                                                       variantIdent.UId,
                                                                       CompilerTempIdentProvider.GetNativeIdent(TypeClass.DWORD));
                //- Get the RID of the struct to be compared with
                //- Own standard structs:
                //- have always a constant RID,
                //- Use RID, if struct has a type source.
                // Get the RID of the non-variant type

                localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_ARRAY_STATE);
                localInstruction.AddReference(newIndexIdent);
                localInstruction.AddReference(variantIdent);
                instructionCompilerStatementList.Add(localInstruction);

                // Must follow GET_ARRAY_STATE, because it reads the state held in the temp.
                GenerateStatementsToGetImmediateType(instructionCompilerStatementList, newIndexIdent);

                //  In general only the RID of the Element is compared with the RID of the variant.
                //  For array types the RID of the Element is compared with the RID of the array element of the variant.
                // Naming is a bit misleading, since the RID of the array type will be used for comparison  
                int structTypeRid = (int)structIdent.Operand.AsIOperand().Type.Rid;
                // The raw RID is re-wrapped as an RK_Rid reference RID before it becomes the
                // constant.
                structTypeRid = (int)new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2((uint)structTypeRid), false, RefToKind.RK_Rid);
                IReference structRidIdent = new InstructionCompilerReference(
                          structIdent.UId,
                          CompilerTempIdentProvider.CreateTempConstant(HandleStringRIDs((ulong)structTypeRid, out bool includeStringBound), TypeClass.T_DWord));
                // Condition NE gives the negation of the element-type match.
                GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, newIndexIdent, structRidIdent, PLInterface.Condition.NE, includeStringBound);
            }
            else if (ActualValues.Count > 2)
            {   //- Parameters are not valid, just copy the output
                localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COPY);
                localInstruction.AddReference(ActualValues[2]);
                instructionCompilerStatementList.Add(localInstruction);
            }
        }
        #endregion Methods for Generating codes
    }
}
