/*
 * Emits MC7+ statements that leave a Boolean saying whether the first actual value is an array.
 * After the parameter check, a Bool temp is filled in one of two ways: GET_ARRAY_STATE for a
 * VARIANT operand, or GET_VARIANT_TYPE on the dataType member of a struct whose library part name
 * is ResolvedSymbol. GenerateStatementsForArrayCheck then evaluates that temp. A COPY to the
 * second actual value follows whenever that value is supplied.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the instruction IS_ARRAY.
    /// </summary>
    internal class Is_Array : VariantInstruction
    {
        /// <summary>
        /// Part name of the system data type of a resolved symbol.
        /// </summary>
        private const string c_ResolvedSymbolSystemDataType = "ResolvedSymbol";

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Is_Array(BaseInstructionDependency dependency)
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
            IInstructionCompilerStatement localInstruction;
            // new int[1] holds a single zero, the same value the element-type instructions pass
            // when the variant sits at index 0.
            if (CheckParameters(instructionCompilerStatementList, new int[1]))
            {   //- First parameter is VARIANT
                //- Copy value of VARIANT 
                INativeIdent newTemp = CompilerTempIdentProvider.GetNativeIdent(TypeClass.T_Bool);

                // The temp carries the first operand's UId, so the statements that write it are
                // tied to that operand.
                InstructionCompilerReference newTempIdent = new InstructionCompilerReference(ActualValues[0].UId, newTemp);

                IIdent ident = ActualValues[0].Operand;
                TypeClass typeClass = ((IOperand)ident).Type.TypeClass;
                // A VARIANT operand can be asked for its array state directly, with the temp as
                // destination and the variant as source.
                if (typeClass == TypeClass.T_Variant)
                {
                    localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_ARRAY_STATE);
                    localInstruction.AddReference(newTempIdent);
                    localInstruction.AddReference(ActualValues[0]);
                    instructionCompilerStatementList.Add(localInstruction);
                }
                else
                {
                    // Any other type class gets statements only when the helper recognises a
                    // ResolvedSymbol struct; otherwise this branch adds nothing.
                    if (CheckIfTheSourceTypeIsSdtResolvedSymbol(ident, typeClass, out ISimaticStorage ldrv))
                    {
                        GenerateInstructionsForResolvedSymbolType(ldrv, newTempIdent, instructionCompilerStatementList);
                    }
                }

                // The check runs for both branches on the same temp, so it must come after
                // whichever statement wrote it.
                GenerateStatementsForArrayCheck(instructionCompilerStatementList, newTempIdent);
            }

            // This sits outside the parameter check, so the copy is emitted even when
            // CheckParameters fails; testing Count first keeps a one-argument call from indexing
            // past the list.
            if (ActualValues.Count > 1 && ActualValues[1] != null)
            {   //- Store output is already copied, just copy OK_OUT output
                localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COPY);
                localInstruction.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(localInstruction);
            }
        }

        /// <summary>
        /// Returns true only for a T_Struct operand that is an ISimaticStorage whose member type
        /// has a LibBlockRef named ResolvedSymbol. For example, a T_Variant operand returns false
        /// with a null out value.
        /// </summary>
        private bool CheckIfTheSourceTypeIsSdtResolvedSymbol(IIdent ident, TypeClass srcType, out ISimaticStorage simaticStorage)
        {
            if (srcType != TypeClass.T_Struct || !(ident is ISimaticStorage))
            {
                simaticStorage = null;

                return false;
            }

            simaticStorage = ident as ISimaticStorage;

            // A missing member or a LibBlockRef of another kind gives false, but the out value
            // stays set to the storage.
            if (simaticStorage?.GetMember()?.TypeData.LibBlockRef is LibBlockRef libBlockRef)
            {
                // string.Equals(string) compares ordinally, so the part name must match the
                // constant exactly, including case.
                return libBlockRef.PartName.Equals(c_ResolvedSymbolSystemDataType);
            }

            return false;
        }

        /// <summary>
        /// Looks up the "dataType" child of the resolved symbol, wraps it in a temp reference keyed
        /// to the first operand's UId, and emits GET_VARIANT_TYPE into the caller's Bool temp.
        /// </summary>
        private void GenerateInstructionsForResolvedSymbolType(ISimaticStorage simaticStorage, InstructionCompilerReference variantTypeReference, IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IMember iMember = simaticStorage.GetMember();
            IMemberList memberList = iMember.Children;
            IMember dataTypeMember = memberList["dataType"];
            IReference variantValueRef = CompilerTempIdentProvider.GetTempReferenceForMember(ActualValues[0].UId, dataTypeMember,
                                                                                             (IWelratorStorageInternal)simaticStorage);
            IInstructionCompilerStatement localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_VARIANT_TYPE);
            // The statement type is Bool to match the temp it writes.
            localInstruction.Types = new[] { TypeClass.T_Bool };
            // Destination comes before source, the same order used for GET_ARRAY_STATE in the
            // VARIANT branch.
            localInstruction.AddReference(variantTypeReference);
            localInstruction.AddReference(variantValueRef);
            instructionCompilerStatementList.Add(localInstruction);
        }
        #endregion Methods for Generating codes

    }
}
