using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the blockinstruction NE_TYPE.
    /// </summary>
    internal class Ne_Type : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Ne_Type(BaseInstructionDependency dependency)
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
            IReference variantIdent;
            IReference typeIdent;

            // The operands may come in either order; the one with type class VARIANT is taken as
            // the variant.
            if (ActualValues[0].Operand.AsIOperand().Type.TypeClass == TypeClass.T_Variant)
            {
                variantIdent = ActualValues[0];
                typeIdent = ActualValues[1];
            }
            else
            {
                variantIdent = ActualValues[1];
                typeIdent = ActualValues[0];
            }

            Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions.ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();

            uint rid = typeIdent.Operand.AsIOperand().Type.Rid;
            bool isBlockUDT = calleeListIndexRetriever.IsBlockUDT(rid);

            // The same three-part gate as IS_TYPE decides whether the type-index check replaces
            // the RID comparison.
            if (LanguageLevel >= 6 && ESLanguageLevelVersionOfPLC >= 14 && isBlockUDT)
            {
                // The false flag marks the type as not being the instruction's second input,
                // unlike IS_TYPE.
                GenerateCheckTypeIndexForUDT(instructionCompilerStatementList, calleeListIndexRetriever, variantIdent, rid, false, typeIdent.UId);
            }
            else
            {    //- RIDs of type are relocatable if type itself or a type it references is relocatable.
                if (IsTypeRIDRenumberable(rid))
                {     //- Use Own Standard Structs: Have always a constant RID
                    //  Use RID, if struct has a type source
                    //- If a structure with constant ID is compared with an INS-variant,
                    //- relocation processing has to be disabled in actual block.
                    //-  -> Cannot create valid RID if relocation with 0 prefix is done
                    //   -> Insufficient as soon as new structs without constant id are generated internally
                    DisableLibraryConformanceForBlock();
                }

                //- Get the RID of the struct to be compared with
                bool includeStringBound;
                IReference structTypeIdent = new InstructionCompilerReference(
                                                      typeIdent.UId,
                                                      CompilerTempIdentProvider.CreateTempConstant(
                                                          HandleStringRIDs(typeIdent.Operand.AsIOperand().Type.Rid, out includeStringBound),
                                                           TypeClass.T_DWord));

                //- compare types
                GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, variantIdent, structTypeIdent, 
                                                        PLInterface.Condition.NE, includeStringBound);
            }
        }

        #endregion Methods for Generating codes
    }
}
