/*
 * Builds the statement sequence for one instruction and appends it to the caller's list, using
 * three actual values: a type operand at index 0, the examined variable at index 1 and an output
 * at index 2. The output is zeroed first. A DInt temporary and a single end label then carry the
 * rest: reference-type and array checks, a match against the operand type's Rid, three conditional
 * jumps to the label, array element queries scaled by 8, and two size statements whose bit-size
 * constants are picked by the operand's type class. The label is appended last, after an optional
 * OK statement.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Utilities;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.NamedValueTypes.Metadata;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// All of its work happens in GenerateMC7p, which uses ActualValues and compiler helpers
    /// inherited from the base class.
    /// </summary>
    internal class Count_Of_Elements : VariantInstruction
    {
        /// <summary>
        /// Hands the dependency to the base class and keeps no state of its own.
        /// </summary>
        internal Count_Of_Elements(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Appends statements to the end of the list in a fixed order and never removes any, so the
        /// order of the Add calls is the order of the output.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            //-----------------------------------------------------------------------
            // Declaration
            //-----------------------------------------------------------------------
            IInstructionCompilerStatement stmt = null;


            //-----------------------------------------------------------------------
            // Check the parameter count and the parameter types
            // if it doesn't match, don't compile the instruction.
            //-----------------------------------------------------------------------
            if (!CheckParameters(instructionCompilerStatementList, new int[] { 1 }))
            {
                // Nothing has been appended at this point, so an early return leaves the caller's
                // list exactly as it was passed in.
                return;
            }

            // Create a temporary Variable to store the Count_of_Elements
            INativeIdent outputVar = CompilerTempIdentProvider.GetNativeIdent(TypeClass.ty_DInt);
            // This one reference wraps the DInt temporary with ActualValues[1]'s UId, and every
            // later statement that names the temporary reuses it.
            InstructionCompilerReference outputCountOfElementsRef = new InstructionCompilerReference(ActualValues[1].UId, outputVar);
            // A single label serves all three jumps, and it is only placed at the very end of the
            // method.
            ILabel endLabel = CompilerTempIdentProvider.CreateTempLabel();
            InstructionCompilerReference endLabelRef = new InstructionCompilerReference(ActualValues[1].UId, endLabel);

            // Count of Elements should be initialised to 0
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_MOVE);
            stmt.Types = new TypeClass[] { TypeClass.ty_DInt };
            // ActualValues[2] is the first reference and the zero constant the second. No
            // statement built directly in this method names ActualValues[2] again before the
            // DESTROY12GETSIZE steps, so a jump taken earlier leaves the output at 0.
            stmt.AddReference(ActualValues[2]);
            stmt.AddReference(
                                new InstructionCompilerReference(
                                    ActualValues[2].UId,
                                    CompilerTempIdentProvider.CreateTempConstant(0ul, TypeClass.ty_DInt)
                                    ));
            instructionCompilerStatementList.Add(stmt);

            // Checks if Variable is not a reference type
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_CHECKVARIABLEREFTYPE);
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(stmt);

            // Base-class helper that is given the temporary. Whatever it appends lands between the
            // reference-type check and the first jump.
            GenerateStatementsForArrayCheck(instructionCompilerStatementList, outputCountOfElementsRef);

            // Will jump to the endLabel if count of elements has been set
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_JUMP);
            // All three jumps set Negated and Cond to true and target endLabelRef; they differ
            // only in which statements come before them.
            stmt.Negated = true;
            stmt.Cond = true;
            stmt.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(stmt);

            // Second base-class helper, also given the temporary. It is placed after the first
            // jump.
            GenerateStatementsToGetImmediateType(instructionCompilerStatementList, outputCountOfElementsRef);

            IIECPLObject relID = null;
            // relID is filled only by this call and read only by the size helpers for the
            // composite type classes below. swType supplies both the Rid for the match and the
            // type class that selects the size constants.
            ISplSwType swType = GetTypeForSrcOrDestTypeOperand(ActualValues[0].Operand as IOperand, out relID);
            // The Rid is widened to ulong and typed as HWObject so it can serve as the match
            // operand.
            IConstant swSkTypeConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)swType.Rid, TypeClass.ty_HWObject);

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_MATCH);
            // With COND_EQ, MATCH takes the temporary as its first reference and the type constant
            // as its second.
            stmt.Condition = Condition.COND_EQ;
            stmt.Types = new TypeClass[] { TypeClass.ty_DInt };
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(new InstructionCompilerReference(ActualValues[1].UId, swSkTypeConstant));
            instructionCompilerStatementList.Add(stmt);


            // Only a string type class gets an ADD between the MATCH and the next jump, with the
            // temporary placed between two fixed DInt constants. For every other type class, the
            // jump follows the MATCH directly.
            if (swType.TypeClass == TypeClass.ty_String)
            {
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_ADD);
                stmt.Types = new TypeClass[] { TypeClass.ty_HWObject };
                stmt.AddReference(
                    new InstructionCompilerReference(
                        ActualValues[1].UId,
                        CompilerTempIdentProvider.CreateTempConstant(0x020A0000ul, TypeClass.ty_DInt)));
                stmt.AddReference(outputCountOfElementsRef);
                stmt.AddReference(
                    new InstructionCompilerReference(
                        ActualValues[1].UId,
                        CompilerTempIdentProvider.CreateTempConstant(0x020BFFFFul, TypeClass.ty_DInt)));
                instructionCompilerStatementList.Add(stmt);
            }

            // Will jump to the endLabel if count of elements has been set
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_JUMP);
            stmt.Negated = true;
            stmt.Cond = true;
            stmt.AddReference(endLabelRef);

            instructionCompilerStatementList.Add(stmt);

            // Gets the number of elements of a dimensioned variable (array)
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_GET_ARRAY_ELEMENTS);
            // Only the variable is referenced here; the temporary is not named.
            stmt.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(stmt);

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_JUMP);
            stmt.Negated = true;
            stmt.Cond = true;
            stmt.AddReference(endLabelRef);

            instructionCompilerStatementList.Add(stmt);

            // Compute the total number of elements in the array
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_GET_ARRAY_TOTALELEMENTS);
            // The temporary comes first and the variable second, the same destination-first order
            // that the MUL below uses.
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(stmt);

            IConstant eightConstant = CompilerTempIdentProvider.CreateTempConstant(8ul, TypeClass.ty_UDInt);
            // Scales the total element value by the constant 8 as UDInt, overwriting the
            // temporary in place.
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
            stmt.Types = new TypeClass[] { TypeClass.ty_UDInt };
            // For example, a total of 12 in the temporary becomes 96.
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(new InstructionCompilerReference(ActualValues[1].UId, eightConstant));
            instructionCompilerStatementList.Add(stmt);

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_INT_TO_DINT);
            stmt.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(stmt);


            // Finding the base size (NENA) and the element size of the passed variable (VARIABLE)
            // The offset passed to the DESTROY12GETSIZE must be given in bits
            uint bitSize = 0;

            // V4, VMC, SDT and UDT take their size from relID through a helper; every other type
            // class uses TypeToBitsize.
            if (swType.TypeClass == TypeClass.ty_V4 ||
                swType.TypeClass == TypeClass.ty_VMC ||
                swType.TypeClass == TypeClass.ty_SDT ||
                swType.TypeClass == TypeClass.ty_UDT)
            {
                // For UDTs and SDTs get it directly from the type information
                bitSize = GetClassicSizeForSDTUDT(relID);
            }
            else
            {
                bitSize = swType.TypeClass.TypeToBitsize();
            }
            IConstant getClassicSize = CompilerTempIdentProvider.CreateTempConstant((ulong)bitSize, TypeClass.ty_UDInt);
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_DESTROY12GETSIZE);
            stmt.Cond = true;
            stmt.Types = new TypeClass[] { TypeClass.ty_UDInt };
            // ActualValues[2] is the first reference and the temporary the operand. The size
            // constant is tied to ActualValues[0]'s UId.
            stmt.AddReference(ActualValues[2]);
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(new InstructionCompilerReference(ActualValues[0].UId, getClassicSize));
            instructionCompilerStatementList.Add(stmt);

            // Gets NENA size
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_GETNENASIZE);
            // Added with no references, between the two size statements.
            instructionCompilerStatementList.Add(stmt);

            bitSize = 0;

            if (swType.TypeClass == TypeClass.ty_V4 ||
                swType.TypeClass == TypeClass.ty_VMC ||
                swType.TypeClass == TypeClass.ty_SDT ||
                swType.TypeClass == TypeClass.ty_UDT)
            {
                // For UDTs and SDTs get it directly from the type information
                bitSize = GetNenaSizeForSDTUDT(relID);
            }
            else if (swType.TypeClass == TypeClass.ty_Bool)
            {
                // Bool is the only class whose second constant can differ from the first pass:
                // here it is 8, while the first pass used TypeToBitsize. Other non-composite
                // classes get the same constant both times.
                bitSize = 8;
            }
            else
            {
                bitSize = swType.TypeClass.TypeToBitsize();
            }

            IConstant comparableElementCount = CompilerTempIdentProvider.CreateTempConstant((ulong)bitSize, TypeClass.ty_UDInt);
            // Computing the Count_of_Elements
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_DESTROY12GETSIZE);
            stmt.Cond = true;
            stmt.Types = new TypeClass[] { TypeClass.ty_UDInt };
            // Same shape as the first DESTROY12GETSIZE, so ActualValues[2] is targeted twice, and
            // this later statement carries the second constant.
            stmt.AddReference(ActualValues[2]);
            stmt.AddReference(outputCountOfElementsRef);
            stmt.AddReference(new InstructionCompilerReference(ActualValues[0].UId, comparableElementCount));
            instructionCompilerStatementList.Add(stmt);

            // The OK statement sits before the label, so any of the three jumps skips it, and it
            // appears only when either ENO flag is set.
            if (GenerateEno || AutomaticalENOGeneration)
            {
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_SET_OK);
                instructionCompilerStatementList.Add(stmt);
            }

            // End block
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PLUS_OP_LABEL);
            // Because the label is placed last, every jump to it is a forward exit past all
            // remaining statements.
            stmt.AddReference(endLabelRef);
            instructionCompilerStatementList.Add(stmt);
        }
    }
}
