/*
 * Emits the statements that rebuild three native pointers from the stored members of a reference
 * value (parameter 0). The pointers are the ones returned by GetFBTPointersForFBT for parameter 1.
 * The FB's runtime RID is read and compared with the stored RID member. Only on a match is each
 * pointer built with MAKE_PTR, given the RID and validated with CHECK_PTR, and the three check
 * outcomes are combined into a BOOL temp and saved. Whatever path is taken, all three pointers are
 * released after the end label.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.ReferenceInterfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.ReferenceInterfaces.SimaticStructures;
using Siemens.Welrator.Lang.IdentManager.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Display.Information;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.SimaticIdent;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.DataKinds;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeKinds;
using Siemens.Welrator.PlcLanguages.Analysis.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.InterfaceData;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.MC7plusInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Support.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.DataFormats;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class Fbtref_To_Fbt : VariantInstruction
	{
		/// <summary>
		/// IsENORelevant is false; the RELEASE_PTR statements also set Eno to false explicitly.
		/// </summary>
		internal override bool IsENORelevant => false;

		internal Fbtref_To_Fbt(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// Member accesses on parameter 0 are created through the ident manager of the parent
			// of the compile unit.
			IIdentManager identManager = ((IIECPLObject)base.CompileUnit.Parent).IdentManager as IIdentManager;
			// Three out references come from parameter 1; they are the pointers written by
			// MAKE_PTR below and released at the end.
			GetFBTPointersForFBT(ActualValues[1], out var fbIndexReference, out var instanceDbNumberReference, out var fbReference);
			ISimaticStorageExtended storage = ActualValues[0].Operand as ISimaticStorageExtended;
			// Each named member of parameter 0's storage gets a temporary member access, then an
			// InstructionCompilerReference under parameter 0's UId.
			ISimaticStorage ridMember = identManager.IdentFactory.GetTempMemberAccess(identManager, storage, "RID", null);
			ISimaticStorage areaMember = identManager.IdentFactory.GetTempMemberAccess(identManager, storage, "AREA", null);
			ISimaticStorage dbNumberMember = identManager.IdentFactory.GetTempMemberAccess(identManager, storage, "DB_NUMBER", null);
			ISimaticStorage classicOffsetMember = identManager.IdentFactory.GetTempMemberAccess(identManager, storage, "CLASSIC_OFFSET", null);
			ISimaticStorage volatileOffsetMember = identManager.IdentFactory.GetTempMemberAccess(identManager, storage, "VOLATILE_OFFSET", null);
			ISimaticStorage retainOffsetMember = identManager.IdentFactory.GetTempMemberAccess(identManager, storage, "RETAIN_OFFSET", null);
			IReference ridReference = new InstructionCompilerReference(ActualValues[0].UId, ridMember);
			IReference dbNumberReference = new InstructionCompilerReference(ActualValues[0].UId, dbNumberMember);
			IReference classicOffsetReference = new InstructionCompilerReference(ActualValues[0].UId, classicOffsetMember);
			IReference volatileOffsetReference = new InstructionCompilerReference(ActualValues[0].UId, volatileOffsetMember);
			IReference retainOffsetReference = new InstructionCompilerReference(ActualValues[0].UId, retainOffsetMember);
			IReference endLabel = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
			// ridValue is filled from fbReference and serves both as the comparison operand and as
			// the RID stamped on each pointer.
			IReference ridValue = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.DWORD);
			IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_RID);
			statement.AddReference(ridValue);
			statement.AddReference(fbReference);
			instructionCompilerStatementList.Add(statement);
			// If the stored RID differs from the FB's runtime rid, the jump skips all pointer
			// construction. Only the releases run in that case.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP);
			statement.Condition = Condition.NE;
			statement.Types = new TypeClass[1] { TypeClass.DWORD };
			statement.AddReference(ridReference);
			statement.AddReference(ridValue);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
			statement.Cond = true;
			statement.AddReference(endLabel);
			instructionCompilerStatementList.Add(statement);
			// SIZEOF of each pointer supplies the length operand for its MAKE_PTR, so each
			// pointer's size comes from the pointer's own type rather than a constant.
			IReference fbIndexSize = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.DWORD);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SIZEOF);
			statement.AddReference(fbIndexSize);
			statement.AddReference(fbIndexReference);
			instructionCompilerStatementList.Add(statement);
			IReference instanceDbSize = CompilerTempIdentProvider.GetNativeRef(instanceDbNumberReference.UId, TypeClass.DWORD);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SIZEOF);
			statement.AddReference(instanceDbSize);
			statement.AddReference(instanceDbNumberReference);
			instructionCompilerStatementList.Add(statement);
			IReference fbSize = CompilerTempIdentProvider.GetNativeRef(fbReference.UId, TypeClass.DWORD);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SIZEOF);
			statement.AddReference(fbSize);
			statement.AddReference(fbReference);
			instructionCompilerStatementList.Add(statement);
			// The BOOL temp collects the three CHECK_PTR outcomes; SET right after it starts the
			// logic result before the first check.
			IReference result = CompilerTempIdentProvider.GetNativeRef(fbIndexReference.UId, TypeClass.BOOL);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET);
			instructionCompilerStatementList.Add(statement);
			// First pointer: built from the stored DB number, BYTE constant 132 and the classic
			// offset, with fbIndexSize as length.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MAKE_PTR);
			statement.Write = true;
			statement.AddReference(fbIndexReference);
			statement.AddReference(dbNumberReference);
			statement.AddReference(new InstructionCompilerReference(fbIndexReference.UId, CompilerTempIdentProvider.CreateTempConstant(132uL, TypeClass.BYTE)));
			statement.AddReference(classicOffsetReference);
			statement.AddReference(fbIndexSize);
			instructionCompilerStatementList.Add(statement);
			// Each pointer is stamped with ridValue before CHECK_PTR, so the check sees the
			// pointer together with the runtime RID.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_PTR_RID);
			statement.AddReference(fbIndexReference);
			statement.AddReference(ridValue);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_PTR);
			statement.AddReference(fbIndexReference);
			instructionCompilerStatementList.Add(statement);
			// ASSIGN stores the first check outcome in result.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
			statement.AddReference(result);
			instructionCompilerStatementList.Add(statement);
			// Second pointer: same DB number, BYTE constant 139, volatile offset and fbSize.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MAKE_PTR);
			statement.Write = true;
			statement.AddReference(fbReference);
			statement.AddReference(dbNumberReference);
			statement.AddReference(new InstructionCompilerReference(fbReference.UId, CompilerTempIdentProvider.CreateTempConstant(139uL, TypeClass.BYTE)));
			statement.AddReference(volatileOffsetReference);
			statement.AddReference(fbSize);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_PTR_RID);
			statement.AddReference(fbReference);
			statement.AddReference(ridValue);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_PTR);
			statement.AddReference(fbReference);
			instructionCompilerStatementList.Add(statement);
			// A_ASSIGN, with result as both operands, folds the second check outcome into result.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.A_ASSIGN);
			statement.AddReference(result);
			statement.AddReference(result);
			instructionCompilerStatementList.Add(statement);
			// Third pointer: same DB number, BYTE constant 138, retain offset and instanceDbSize.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MAKE_PTR);
			statement.Write = true;
			statement.AddReference(instanceDbNumberReference);
			statement.AddReference(dbNumberReference);
			statement.AddReference(new InstructionCompilerReference(instanceDbNumberReference.UId, CompilerTempIdentProvider.CreateTempConstant(138uL, TypeClass.BYTE)));
			statement.AddReference(retainOffsetReference);
			statement.AddReference(instanceDbSize);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SET_PTR_RID);
			statement.AddReference(instanceDbNumberReference);
			statement.AddReference(ridValue);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_PTR);
			statement.AddReference(instanceDbNumberReference);
			instructionCompilerStatementList.Add(statement);
			// A combines the stored result with the third check outcome; SAVE then preserves the
			// combined logic result.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.A);
			statement.AddReference(result);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SAVE);
			instructionCompilerStatementList.Add(statement);
			// Both the RID-mismatch jump and the normal path arrive here, so the releases below
			// always run once per execution of this code.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
			statement.AddReference(endLabel);
			instructionCompilerStatementList.Add(statement);
			// Releases follow the order fbIndex, instance DB, FB; this is not the order in which
			// the pointers were built.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RELEASE_PTR);
			statement.Eno = false;
			statement.AddReference(fbIndexReference);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RELEASE_PTR);
			statement.Eno = false;
			statement.AddReference(instanceDbNumberReference);
			instructionCompilerStatementList.Add(statement);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RELEASE_PTR);
			statement.Eno = false;
			statement.AddReference(fbReference);
			instructionCompilerStatementList.Add(statement);
		}
	}
}
