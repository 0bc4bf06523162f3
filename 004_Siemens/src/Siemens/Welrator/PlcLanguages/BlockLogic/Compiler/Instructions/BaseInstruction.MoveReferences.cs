/*
 * Builds lists of instruction compiler statements that move a reference from a source operand to a
 * destination operand. GenerateMC7pToMoveReferences is the entry point. A VARIANT destination gets
 * the address move, then a type word, then bounds when the source is a fixed array. Any other
 * destination is classified by the array kind of both sides, and the mixed or dynamic cases add a
 * nil and bounds check with jumps to a label, or bounds set after the move. The helper methods
 * each create one PlusOperator statement, attach its references in a fixed order and append it to
 * the caller's list, so the order of calls is the order of emitted code.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.ExpandData;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Evaluators.DOLExternal;
using Siemens.Welrator.Lang.Evaluators.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.DOLExternal;
using Siemens.Welrator.Lang.Model.DOLInternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpMgmts;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Utils;
using Siemens.Welrator.PlcLanguages.Compiler.Expand;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Base class for code generation of instructions.
    /// </summary>
    internal abstract partial class BaseInstruction
    {
        #region Protected methods

        /// <summary>
        /// Generates the MC7p to move references.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="destOperandReference">The dest operand reference.</param>
        /// <param name="srcOperandReference">The source operand reference.</param>
        protected void GenerateMC7pToMoveReferences(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference, TypeClass destType, TypeClass srcType)
        {
            // A VARIANT destination also needs a type word written after the address; every other
            // destination class takes the reference path.
            if (destType == TypeClass.VARIANT)
            {
                GenerateMC7pToMoveReferencesToVariant(instructionCompilerStatementList, destOperandReference, srcOperandReference);
                // The return keeps the reference path from emitting a second MOVE_NADDR for the
                // same destination.
                return;
            }
            GenerateMC7pToMoveReferencesToReference(instructionCompilerStatementList, destOperandReference, srcOperandReference);
        }

        /// <summary>
        /// Emits the move for a non-variant destination. For a dynamic source into a fixed
        /// destination, the move is wrapped in a nil and bounds check that can jump to a label. For
        /// fixed into dynamic, bounds are set on the destination after the move. For dynamic into
        /// dynamic, bounds are first copied into a local stack area and then set on the
        /// destination.
        /// </summary>
        private void GenerateMC7pToMoveReferencesToReference(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference)
        {
            // Type data is null when an operand is not an ISimaticStorage, and that null is what
            // GetArrayKind then receives.
            var destTypeData = (destOperandReference.Operand as ISimaticStorage)?.GetMember().TypeData;
            var srcTypeData = (srcOperandReference.Operand as ISimaticStorage)?.GetMember().TypeData;
            var srcReference = srcOperandReference.Operand as IReferenceOperand;

            // When the source is a reference operand rather than storage, its target is looked up
            // by ReferenceOperandRefId in the ident manager so its bounds can still be found; a
            // failed lookup leaves srcTypeData null.
            if (srcTypeData == null && srcReference != null)
            {
                var simaticStorage = (((IIECPLObject)CompileUnit.Parent).IdentManager.Get(srcReference.ReferenceOperandRefId)) as ISimaticStorage;
                srcTypeData = simaticStorage?.GetMember().TypeData;
            }

            var destArrayKind = GetArrayKind(destTypeData);
            var srcArrayKind = GetArrayKind(srcTypeData);

            // Only these three pairs of Fixed and Dynamic change the emitted code; any other pair,
            // such as fixed into fixed, emits just MOVE_NADDR and possibly the automatic TRUE.
            bool immediateDynToImmediateFix = destArrayKind == ArrayKind.Fixed && srcArrayKind == ArrayKind.Dynamic;
            bool immediateDynToImmediateDyn = destArrayKind == ArrayKind.Dynamic && srcArrayKind == ArrayKind.Dynamic;
            bool immediateFixToImmediateDyn = destArrayKind == ArrayKind.Dynamic && srcArrayKind == ArrayKind.Fixed;

            // A BOOL temp under the source UId; in the dynamic-to-fixed case it is stored before
            // the check and loaded again after the label.
            IReference box_nilFlag = new InstructionCompilerReference(srcOperandReference.UId, CompilerTempIdentProvider.GetNativeIdent(TypeClass.BOOL));

            // The label reference reuses the source UId as its id, while its ident is a fresh
            // label created in local stack scope.
            int box_nilLabelId = srcOperandReference.UId;
            var box_nilLabel = new InstructionCompilerReference(box_nilLabelId, ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.LocalStack) as ILabel);

            if (immediateDynToImmediateFix)
            {
                // Order matters here: the current value is stored in the flag, the destination is
                // set to nil, and the conditional jump after IS_NIL on the source goes to the
                // label past MOVE_NADDR, which leaves the destination nil.
                GenerateST(instructionCompilerStatementList, box_nilFlag);
                GenerateNADDR_NIL(instructionCompilerStatementList, destOperandReference);
                GenerateIS_NIL(instructionCompilerStatementList, srcOperandReference);
                GenerateJMP(instructionCompilerStatementList, box_nilLabel);
                // The grant length is dimension count times 8 plus 4, so a two-dimensional
                // destination gives 2*8+4 = 20; the returned value is the temporary pointer to the
                // granted frame.
                var frame = GenerateNADDR_DIRECT_GRANT(instructionCompilerStatementList, (destTypeData.ArrayDimensions.Length * 8) + 4);
                // The bounds count is dimensions times 2 plus 1, for example 5 for two dimensions,
                // taken here from the destination type data.
                IReference bounds_hexRef = new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(destTypeData.ArrayDimensions.Length * 2 + 1, TypeClass.DINT));
                IReference tempRef = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(srcOperandReference.UId, TypeClass.DWORD), false);
                // The same count is also moved into a DWORD temp tied to the source UId.
                this.GenerateMove(instructionCompilerStatementList, TypeClass.DWORD, tempRef, bounds_hexRef);
                // Copies the source operand's bounds into the granted frame so the compare below
                // can read them.
                GenerateMOVE_BOUNDS(instructionCompilerStatementList, frame, bounds_hexRef, srcOperandReference);
                // This jump to the same label is negated, so it branches on the opposite sense of
                // the condition left by MOVE_BOUNDS, whose Eno is on by default.
                GenerateJMP(instructionCompilerStatementList, box_nilLabel, negated: true);
                // Compares the frame holding the copied bounds with the destination's fixed bounds
                // from the immediate long table under the NE relation; the first constant is
                // passed as given, and the following jump goes to the label past MOVE_NADDR.
                GenerateLD_CMP_STRUCT(instructionCompilerStatementList, new InstructionCompilerReference(srcOperandReference.UId, CompilerTempIdentProvider.CreateTempConstant(0x2010002, TypeClass.DWORD)), frame, GetBoundsInImmediateLongTableReference(srcOperandReference.UId, destTypeData), relation: Condition.NE);
                GenerateJMP(instructionCompilerStatementList, box_nilLabel);
            }

            // Emitted in every case; in the dynamic-to-fixed case it is reached only when none of
            // the jumps above was taken.
            GenerateMOVE_NADDR(instructionCompilerStatementList, destOperandReference, srcOperandReference);

            // Each of the three array cases suppresses the automatic TRUE; only a move with no
            // dynamic side gets it.
            bool eno = immediateFixToImmediateDyn || immediateDynToImmediateFix || immediateDynToImmediateDyn;

            if (AutomaticalENOGeneration && !eno)
            {
                IInstructionCompilerStatement eno_true = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TRUE);
                instructionCompilerStatementList.Add(eno_true);
            }
            // The label is placed after MOVE_NADDR so every jump above lands here, and the stored
            // flag is loaded again so it is the value seen after the label.
            if (immediateDynToImmediateFix)
            {
                GenerateLabel(instructionCompilerStatementList, box_nilLabel);
                GenerateLD_BOOL(instructionCompilerStatementList, box_nilFlag);
            }
            // Fixed source into dynamic destination: the source's bounds are taken directly from
            // the immediate long table and set on the destination after the address move.
            if (immediateFixToImmediateDyn)
            {
                this.GenerateSET_BOUNDS(instructionCompilerStatementList, srcOperandReference.UId, destOperandReference, GetBoundsInImmediateLongTableReference(srcOperandReference.UId, srcTypeData), srcTypeData);
            }
            if (immediateDynToImmediateDyn)
            {
                // Creates an operand-local stack access of DWORD type that receives the source
                // bounds from the immediate long table before they are set on the destination.
                var bounds = ((IBaseIdentFactoryInternal)((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)((IIECPLObject)CompileUnit.Parent).IdentManager).IdentFactory).CreateLStackAccess(OperandTypeUtilites.AsOperandSoftwareType(TypeClass.DWORD), 0x20, 0, LocalStackStorageType.OPERANDLOCAL);
                IReference boundsDest = new InstructionCompilerReference(srcOperandReference.UId, bounds);
                // The count comes from the destination type data, while the bounds and the
                // SET_BOUNDS count below come from the source type data.
                IReference bounds_hexRef = new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(destTypeData.ArrayDimensions.Length * 2 + 1, TypeClass.DINT));
                IReference tempRef = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(srcOperandReference.UId, TypeClass.DWORD), false);
                this.GenerateMove(instructionCompilerStatementList, TypeClass.DWORD, tempRef, bounds_hexRef);
                GenerateMOVE_BOUNDS(instructionCompilerStatementList, boundsDest, bounds_hexRef, GetBoundsInImmediateLongTableReference(srcOperandReference.UId, srcTypeData));
                this.GenerateSET_BOUNDS(instructionCompilerStatementList, srcOperandReference.UId, destOperandReference, boundsDest, srcTypeData);
            }
        }

        /// <summary>
        /// Generates a load with condition statement to load MC7+.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="srcReference">The reference to use.</param>
        protected void GenerateLD_BOOL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference srcReference)
        {
            // Creates an LD statement whose only reference is the given one; no Cond or Eno flags
            // are set here.
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LD);

            instructionCompilerStatement.AddReference(srcReference);

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Generates the plus label statement.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
        /// <param name="labelRef">The label to use.</param>
        protected void GenerateLabel(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef)
        {
            // Delegates to CommonInstructionGenerator with the same list and label reference.
            CommonInstructionGenerator.GenerateLabel(instructionCompilerStatementList, labelRef);
        }

        /// <summary>
        /// Generates a load compare plus with condition statement to load MC7+.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="src1Reference">The src1 reference.</param>
        /// <param name="src2Reference">The src2 reference.</param>
        /// <param name="relation">The relation to use.</param>
        protected void GenerateLD_CMP_STRUCT(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference idReference, IReference src1Reference, IReference src2Reference, Condition relation = Condition.NE)
        {
            // References are attached in the order id, first source, second source, and the
            // relation defaults to NE.
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LD_CMP_S);

            instructionCompilerStatement.Condition = relation;

            instructionCompilerStatement.AddReference(idReference);
            instructionCompilerStatement.AddReference(src1Reference);
            instructionCompilerStatement.AddReference(src2Reference);

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Generates a move bounds statement with condition statement to move MC 7+.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="ptrReference">The ptr reference.</param>
        /// <param name="countReference">The count reference.</param>
        /// <param name="srcReference">The src reference.</param>
        protected void GenerateMOVE_BOUNDS(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference ptrReference, IReference countReference, IReference srcReference, bool eno = true, bool cond = false)
        {
            // Cond defaults to false and Eno to true, so by default the statement yields an ENO
            // result that a following conditional jump can use.
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_BOUNDS);
            instructionCompilerStatement.Cond = cond;
            instructionCompilerStatement.Eno = eno;

            instructionCompilerStatement.AddReference(ptrReference);
            instructionCompilerStatement.AddReference(countReference);
            instructionCompilerStatement.AddReference(srcReference);

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Emits NADDR_DIRECT_GRANT and returns the temporary native pointer it fills. The UId
        /// comes from the first actual value, so ActualValues must hold at least one entry. Without
        /// pointsToIdent, a STRUCT operand-local stack frame is created from length times 8 and 32,
        /// for example 160 for a length of 20.
        /// </summary>
        protected IReference GenerateNADDR_DIRECT_GRANT(IList<IInstructionCompilerStatement> instructionCompilerStatementList, int length, IReference pointsToIdent = null)
        {
            var referenceWithInteger = ActualValues[0];
            var Ptr = GetTempNativePointerRef(referenceWithInteger.UId, OperandScope.Temporary, -1);

            if (pointsToIdent == null)
            {
                var frame = ((IBaseIdentFactoryInternal)((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)((IIECPLObject)CompileUnit.Parent).IdentManager).IdentFactory).CreateLStackAccess(OperandTypeUtilites.AsOperandSoftwareType(TypeClass.STRUCT), (uint)(length * 8), 32, LocalStackStorageType.OPERANDLOCAL);
                pointsToIdent = new InstructionCompilerReference(referenceWithInteger.UId, frame);
            }

            var nadddr_grant = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NADDR_DIRECT_GRANT);
            // The statement is unconditional and marked as a write, and its references are the
            // length constant, the pointer and the frame, in that order.
            nadddr_grant.Cond = false;
            nadddr_grant.Write = true;
            nadddr_grant.AddReference(new InstructionCompilerReference(referenceWithInteger.UId, CreateTempConstantForNumber(length, TypeClass.DINT)));
            nadddr_grant.AddReference(Ptr);
            nadddr_grant.AddReference(pointsToIdent);
            instructionCompilerStatementList.Add(nadddr_grant);
            return Ptr;
        }

        /// <summary>
        /// Generates the plus jump statement.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The instruction compiler statement list.</param>
        /// <param name="labelRef">The label to use.</param>
        protected void GenerateJMP(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference labelRef, bool cond = true, bool negated = false)
        {
            // cond and negated are passed through unchanged; by default the jump is conditional
            // and not negated.
            CommonInstructionGenerator.GenerateJMP(instructionCompilerStatementList, labelRef, cond, negated);
        }

        /// <summary>
        /// Creates the code for a IS_NIL statement.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The is_nil statement list.</param>
        /// <param name="ptr">The reference to the pointer.</param>
        protected void GenerateIS_NIL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference ptr)
        {
            // Delegates to CommonInstructionGenerator, which receives the list and the pointer to
            // be tested.
            CommonInstructionGenerator.GenerateIS_NIL(instructionCompilerStatementList, ptr);
        }

        /// <summary>
        /// Generates a NADDR_NIL statement to move MC 7+.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="ptrReference">The ptr reference.</param>
        protected void GenerateNADDR_NIL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference ptrReference)
        {
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NADDR_NIL);
            // The only reference is the pointer to be set to nil.
            instructionCompilerStatement.AddReference(ptrReference);

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Generates a store statement MC7+ with condition statement to store MC 7+.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="srcReference">The src reference.</param>
        protected void GenerateST(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference srcReference)
        {
            IInstructionCompilerStatement st = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ST);
            // The reference is wrapped in a new InstructionCompilerReference with false, the same
            // flag this file gives to its temp references.
            st.AddReference(new InstructionCompilerReference(srcReference, false));

            instructionCompilerStatementList.Add(st);
        }

        /// <summary>
        /// Generates the MC7p to move references to variant.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The _instruction compiler statement list.</param>
        /// <param name="destOperandReference">The dest operand reference.</param>
        /// <param name="srcOperandReference">The source operand reference.</param>
        private void GenerateMC7pToMoveReferencesToVariant(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference)
        {
            // The address move comes first; the type word and any bounds are then applied to the
            // same destination.
            GenerateMOVE_NADDR(instructionCompilerStatementList, destOperandReference, srcOperandReference);
            InstructionCompilerReference type_ref;
            // The source operand's type must be an ISplReferenceType; otherwise the as-cast yields
            // null and reading ReferencedType throws a NullReferenceException.
            var referenceType = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)srcOperandReference.Operand).Type as ISplReferenceType;
            var splType = referenceType.ReferencedType.TypeClass;
            // For STRING and WSTRING the type word is built at run time: a value read through the
            // destination is converted to UDINT, with USINT given for STRING and UINT for WSTRING.
            // It is then ORed with a flag constant into a DWORD temp.
            if (splType == TypeClass.STRING || splType == TypeClass.WSTRING)
            {
                type_ref = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(srcOperandReference.UId, TypeClass.DWORD), false);
                InstructionCompilerReference btoca = new InstructionCompilerReference(CompilerTempIdentProvider.GetTempRef(srcOperandReference.UId, TypeClass.UDINT), false);
                // Reads through the destination, with 0 as the second argument and type safety
                // requested, after MOVE_NADDR has set its address.
                IReference src = VariantOrPointerToNativeIndirect(destOperandReference, 0, isTypeSafe: true);
                GenerateConvert(instructionCompilerStatementList, TypeClass.UDINT, splType == TypeClass.STRING ? TypeClass.USINT : TypeClass.UINT, btoca, src);
                InstructionCompilerReference flags = new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(splType == TypeClass.STRING ? 0x20A0000 : 0x20B0000, TypeClass.DWORD));
                GenerateOR(instructionCompilerStatementList, TypeClass.DWORD, type_ref, flags, btoca);

            }
            else
            {
                // Other referenced types use their Rid as a constant DWORD type word, which needs
                // the referenced type to be an ISplSwType.
                type_ref = new InstructionCompilerReference(srcOperandReference.UId, CreateTempConstantForNumber(((ISplSwType)referenceType.ReferencedType).Rid, TypeClass.DWORD));
            }
            GenerateSET_TYPE(instructionCompilerStatementList, destOperandReference, type_ref);
            // Type data is taken from the source operand, with the same reference-operand lookup
            // as the reference path when the operand is not storage.
            var destTypeDataWithBounds = (srcOperandReference.Operand as ISimaticStorage)?.GetMember().TypeData;
            var srcReference = srcOperandReference.Operand as IReferenceOperand;

            if (destTypeDataWithBounds == null && srcReference != null)
            {
                var simaticStorage = (((IIECPLObject)CompileUnit.Parent).IdentManager.Get(srcReference.ReferenceOperandRefId)) as ISimaticStorage;
                destTypeDataWithBounds = simaticStorage?.GetMember().TypeData;
            }
            // Only a fixed-array source sets bounds on the variant destination; any other kind,
            // including null type data, adds nothing.
            if (GetArrayKind(destTypeDataWithBounds) == ArrayKind.Fixed)
                GenerateSET_BOUNDS(instructionCompilerStatementList, srcOperandReference.UId, destOperandReference, GetBoundsInImmediateLongTableReference(srcOperandReference.UId, destTypeDataWithBounds), destTypeDataWithBounds);
        }

        /// <summary>
        /// Emits SET_BOUNDS with the pointer, the count and the bounds, in that order. The count is
        /// dimensions times 2 plus 1, for example 7 for three dimensions, so typedataWithBounds
        /// must not be null.
        /// </summary>
        protected void GenerateSET_BOUNDS(IList<IInstructionCompilerStatement> instructionCompilerStatementList, int uId, IReference pointer, IReference boundsReference, ITypeData typedataWithBounds, bool cond = false)
        {
            IReference bounds_hexRef = new InstructionCompilerReference(uId, CreateTempConstantForNumber(typedataWithBounds.ArrayDimensions.Length * 2 + 1, TypeClass.DINT));
            IInstructionCompilerStatement set_bounds = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_BOUNDS);
            set_bounds.Cond = cond;
            set_bounds.AddReference(pointer);
            set_bounds.AddReference(bounds_hexRef);
            set_bounds.AddReference(boundsReference);
            instructionCompilerStatementList.Add(set_bounds);
        }

        /// <summary>
        /// An unconditional DWORD AND with Eno off; the third reference is src2 as a DWORD constant
        /// under src1's UId.
        /// </summary>
        protected void GenerateAND(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference dest, IReference src1, uint src2)
        {
            IInstructionCompilerStatement and = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AND);
            and.Cond = false;
            and.Eno = false;
            and.Types = new TypeClass[] { TypeClass.DWORD };
            and.AddReference(dest);
            and.AddReference(src1);
            and.AddReference(new InstructionCompilerReference(src1.UId, CreateTempConstantForNumber(src2, TypeClass.DWORD)));
            instructionCompilerStatementList.Add(and);
        }

        /// <summary>
        /// Writes the bounds of typedataWithBounds into the immediate long table through
        /// DynamicArrayBounds, using the target's endianness. It returns a native area access at
        /// the offset and area address it gets back, in the area that matches the block type.
        /// </summary>
        protected IReference GetBoundsInImmediateLongTableReference(int uId, ITypeData typedataWithBounds)
        {
            uint offsetAddr;
            uint areaAddr;
            int pgroup;
            var compileContext = ((ILanguageServiceProvider)CompileUnit.Parent).GetLanguageService<ICompileContext>();
            var immediateLongTable = new SplittableImmediateLongTable(((IActionContext)compileContext)?.GetService<IImmediateLongTable>());
            var isLittleEndian = CompileUnit.Parent.PLC.MDD.TisAttributes.LittleEndian;
            var dynamicArrayBounds = new DynamicArrayBounds(immediateLongTable, isLittleEndian);
            dynamicArrayBounds.FillDynamicArrayBounds(typedataWithBounds, out offsetAddr, out areaAddr, out pgroup);
            Area blockType = PlusExpandUtilities.BlockTypeToMC7PlusArea(CompileUnit.Parent.Blocktype, true);
            IReference boundsInImmediateLongTableReference = new InstructionCompilerReference(uId,(IIdent)
                ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.INativeIdentFactoryInternal)
                ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)CompileUnit.Parent.IdentManager).IdentFactory).CreateNativeAreaAccess(blockType, offsetAddr, areaAddr));
            return boundsInImmediateLongTableReference;
        }

        protected void GenerateOR(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass operandType, IReference destReference, IReference firstSrcReference, IReference secondSrcReference, Boolean ignoreEnEno = true, bool condition = false)
        {
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OR);
            // Since && binds tighter than ||, the default ignoreEnEno true gives Cond equal to
            // condition and Eno false; with ignoreEnEno false, Cond is GenerateEn or condition,
            // and Eno is GenerateEno or AutomaticalENOGeneration.
            instructionCompilerStatement.Cond = this.GenerateEn && !ignoreEnEno || condition;
            instructionCompilerStatement.Eno = (this.GenerateEno || this.AutomaticalENOGeneration) && !ignoreEnEno;
            // The single operand type decides the width of the OR, which is DWORD in the variant
            // type word.
            instructionCompilerStatement.Types = new TypeClass[] { operandType };

            instructionCompilerStatement.AddReference(destReference);
            instructionCompilerStatement.AddReference(firstSrcReference);
            instructionCompilerStatement.AddReference(secondSrcReference);

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        protected void GenerateMOVE_NADDR(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandReference, IReference srcOperandReference)
        {
            // References are the destination, then the source; no Cond or Eno flags are set.
            var moveNaddrInstructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_NADDR);
            moveNaddrInstructionCompilerStatement.AddReference(destOperandReference);
            moveNaddrInstructionCompilerStatement.AddReference(srcOperandReference);
            instructionCompilerStatementList.Add(moveNaddrInstructionCompilerStatement);
        }
        #endregion Protected methods
    }
}
