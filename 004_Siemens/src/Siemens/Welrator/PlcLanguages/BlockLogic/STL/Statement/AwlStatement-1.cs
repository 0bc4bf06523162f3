/*
 * Checks one STL statement during compilation and rewrites its first operand or its operation
 * where needed. HandleUC_Instruction turns a CallFromLibrary into an UncondCallFB in two cases:
 * when the called instruction resolves to an FB, or, on a Plus PLC, when it is an FC block without
 * call parameters. In either case it updates the call's cross-reference location. CheckValidity
 * first re-parses some first operands and then runs the operand, instance, access-section,
 * Plus-only and label checks, gathering one boolean. CheckInstanceDB, CheckAccessSection and
 * CheckLabel are helpers it calls; they log through the IErrorLogger and may lower Valid or their
 * own property fields.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.Interface.CodeGen;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.HelperLibrary;
using Siemens.Welrator.Lang.HelperLibrary.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.GotoLabel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Operand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ModelInterface.TIA.Info;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.Lang.PublicModel.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.CustomSwService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal.TypeSystem;
using Siemens.Welrator.Lang.Types.Utilities;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.WideStringHandling;
using Siemens.Welrator.Lang.WideStringHandling.Constants;
using Siemens.Welrator.PlcLanguages.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Argument;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LabelServer;
using Siemens.Welrator.PlcLanguages.BlockLogic.EXME.EXMEInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic.Config;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.BlockLogic;
using AwlTables = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl.AwlTables;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
	public partial class AwlStatement : IAwlStatement, IStatement, IBaseStatement, VelvoTroMigrationStlStatement, IEOMSTLStatement, IAwlStatementInternal, IDebugInfoSTLStatement
	{
		protected void HandleUC_Instruction(IIdentManagerExternal identManager)
		{
			// The method does nothing when only errors are logged, when the operation is not
			// CallFromLibrary, or when there is no first operand.
			if (LogOnlyError || Operation != AwlOperator.CallFromLibrary || Operands.Length == 0 || Operands[0] == null)
			{
				return;
			}
			if (Operands[0].Operand is IInstruction)
			{
				IInstruction instruction = (IInstruction)Operands[0].Operand;
				// Only instructions with neither library nor template parameters are rewritten,
				// and identManager is checked for null only on this path, so a null manager is
				// accepted when this branch is not reached.
				if (instruction.LibraryParameterInfo.Length == 0 && instruction.TemplateParameterInfo.Length == 0)
				{
					if (identManager == null)
					{
						throw new ArgumentNullException("identManager");
					}
					// The interface info is built with empty lists, so the callee type comes from
					// the instruction alone; a null result leaves the operation unchanged.
					IBlockInterfaceInfo blockInterfaceInfo = identManager.IdentFactory.CreateBlockInterfaceInfo(instruction, new List<string>(), new List<ISplSwType>(), new List<string>(), new List<string>(), "Siemens.Welrator.IECPL");
					if (blockInterfaceInfo != null && IdentInfo.GetCalleeType(IdentManager, blockInterfaceInfo) == TypeClass.FB)
					{
						Operation = AwlOperator.UncondCallFB;
						// The existing location is looked up by the ident, the network ID and the
						// operand UId, then changed and written back so the cross references
						// record a CPU call. Because of .Value, a missing location raises
						// InvalidOperationException.
						CrossRefLocation location = IdentInfo.GetXRefLocationFromIdent(instruction, NetID, Operands[0].UId).Value;
						location.OperationId = 64;
						location.AccessKind = CrossRefAccessKind.Call_CPU;
						((IIdent)instruction).UpdateLocation(location);
					}
				}
			}
			// This check is separate from the instruction branch above and applies only to Plus
			// PLCs.
			if (Operands[0].Operand is IFCBlock && IsPlusPlc())
			{
				IFCBlock fcBlock = (IFCBlock)Operands[0].Operand;
				// If the block has no BL, the null-conditional gives a null view and no rewrite
				// takes place.
				IMemberStructuralView structuralView = ((ITypeOperand)fcBlock).GetBlockBL()?.BlockInterface.CreateStructuralView(ViewElements.DefaultBlockInterfacePublic | ViewElements.InOut | ViewElements.NotKnowToAwl | ViewElements.IsCollapsedPlus);
				// The rewrite needs a view with no call parameters and a block that needs no
				// implicit register passing.
				if (structuralView != null && !((IMemberRoot)structuralView).HasCallParameters() && !PlusExpand.NeedsImplicitRegisterPassing(fcBlock))
				{
					Operation = AwlOperator.UncondCallFB;
					CrossRefLocation location = IdentInfo.GetXRefLocationFromIdent(fcBlock, NetID, Operands[0].UId).Value;
					location.OperationId = 64;
					location.AccessKind = CrossRefAccessKind.Call_CPU;
					((IIdent)fcBlock).UpdateLocation(location);
				}
			}
		}

		/// <summary>
		/// result starts true and is only ever set to false. The block-attribute errors for the
		/// Resume group and for ClearS/ClearNotSet are logged but leave result unchanged.
		/// operandRange keeps its Default value unless CheckOperand fills it, and CheckInstanceDB
		/// uses it later.
		/// </summary>
		protected internal bool CheckValidity(IIdentManager identManager, IErrorLogger errorObject, bool checkLabelTarget, Mnemonic mnemonic)
		{
			bool result = true;
			OperandRange operandRange = OperandRange.Default;
			bool isPlusPlc = IsPlusPlc();
			// The operand rewrites run before the checks, so every later check sees the re-parsed
			// operand.
			if (Operands[0] != null && !LogOnlyError)
			{
				if (Parser != null && Operands[0].Operand is ILabel)
				{
					// For operators outside codes 112 to 129, a label operand whose name reads as
					// an absolute operand is parsed again as an ordinary operand.
					if ((int)Operation < 112 || (int)Operation > 129)
					{
						ILabel label = Operands[0].Operand as ILabel;
						string name = label.Name;
						if (ParserUtilities.IsAbsoluteOperand(Parser.Mnemonic, label.Name))
						{
							// The old location is deleted under the label's RefId, and a fresh
							// location is fetched before parsing registers the new ident.
							CrossRefLocation location = OperandGenerator.GetOperandXRefLocation(Operation, m_NetID, Operands[0].UId);
							m_IdentManager.DeleteLocation(location, label.RefId);
							location = OperandGenerator.GetOperandXRefLocation(Operation, m_NetID, Operands[0].UId);
							int[] lockedIdentIDs;
							IIdent ident = null;
							// If the parser cannot be locked, the method returns false at once,
							// with no error logged and Valid unchanged.
							if (!Parser.Lock())
							{
								return false;
							}
							Parser.Operand(name, out ident, out lockedIdentIDs, location);
							Parser.Unlock();
							Operands[0].Operand = ident;
						}
					}
				}
				else if ((int)Operation >= 112 && (int)Operation <= 129 && !(Operands[0].Operand is ILabel))
				{
					string lexicalIdentString = StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand);
					if (ParserUtilities.IsStep7PlusIdent(StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(Operands[0].Operand)))
					{
						CrossRefLocation location2 = OperandGenerator.GetOperandXRefLocation(Operation, m_NetID, Operands[0].UId);
						m_IdentManager.DeleteLocation(location2, Operands[0].Operand.RefId);
						location2 = OperandGenerator.GetOperandXRefLocation(Operation, m_NetID, Operands[0].UId);
						IIdent ident = m_IdentManager.IdentFactory.CreateIdent(location2, lexicalIdentString, OperandScope.AbsoluteGlobal);
						Operands[0].Operand = ident;
					}
				}
				else if (Parser != null && Operands[0].Operand is IConstant && Operands[0].Operand.Scope == OperandScope.GlobalConstant && ((IConstant)Operands[0].Operand).Type.TypeClass == TypeClass.Bool && Parser.Lock())
				{
					CrossRefLocation location3 = OperandGenerator.GetOperandXRefLocation(Operation, m_NetID, Operands[0].UId);
					// The Bool constant's text is parsed again with TypeClass.Bit. The old
					// location is deleted and the operand replaced only when the parse gives an
					// ident with a different RefId.
					Parser.Operand(((IConstant)Operands[0].Operand).ConstantValue.ValueString, out var parsedIdent, out var _, location3, TypeClass.Bit);
					Parser.Unlock();
					if (parsedIdent != null && parsedIdent.RefId != Operands[0].Operand.RefId)
					{
						m_IdentManager.DeleteLocation(location3, Operands[0].Operand.RefId);
						Operands[0].Operand = parsedIdent;
					}
				}
			}
			// No_oprt and VoidFollowingOperation have no operator string, so they get the invalid
			// operand set.
			ParserOperandClass operandSet = (AwlOperator.No_oprt != Operation && Operation != AwlOperator.VoidFollowingOperation) ? Parser.GetOperandset(AwlTables.GetInstance(mnemonic).OperatorString(m_Operation), mnemonic).OperandSet : ParserOperandClass.AwlInvalidOperandset;
			if (Operands[0] == null)
			{
				if (!CheckNoOperand(errorObject, operandSet))
				{
					result = false;
				}
			}
			else
			{
				if (!CheckOperand(identManager, errorObject, out operandRange, operandSet, mnemonic))
				{
					result = false;
				}
				// These instance-area rules use the Range property, not the local operandRange. A
				// Reference access must not use InputInstanceBlock, and an AddressOf access must
				// not use InputInstanceArea.
				if (AwlTables.Usage(Operation, 1) == CrossRefAccessKind.Reference && Range == OperandRange.InputInstanceBlock)
				{
					LogError(Operands[0].UId, BlockLogicError.InstanceArea_NotRequired_RCallOperator, errorObject);
					result = false;
				}
				else if (AwlTables.Usage(Operation, 1) == CrossRefAccessKind.AddressOf && Range == OperandRange.InputInstanceArea)
				{
					LogError(Operands[0].UId, BlockLogicError.InstanceArea_Required_AddressOperator, errorObject);
					result = false;
				}
			}
			// Valid is lowered only from IsValid, so a more specific invalid state set earlier is
			// kept. RetIfEnabled and RetIfNotEnabled get IsNotValidInFB.
			if (!result && Valid == TokenProperty.IsValid)
			{
				Valid = TokenProperty.IsNotValid;
				if (Operation == AwlOperator.RetIfEnabled || Operation == AwlOperator.RetIfNotEnabled)
				{
					Valid = TokenProperty.IsNotValidInFB;
				}
			}
			// The instance DB is checked only for call-operator statements, using the range that
			// CheckOperand returned.
			if (Type == StatementType.AwlCallcOperatorStatement && !CheckInstanceDB(errorObject, operandRange, mnemonic))
			{
				result = false;
			}
			// This runs only if everything has passed so far, and only inside an FB without the
			// BlockHas_TemporaryCtrlBits attribute. On a Plus PLC the message names AR2; otherwise
			// a separate error is used.
			if (result && (Operation == AwlOperator.Resume || Operation == AwlOperator.RetIfDisabled || Operation == AwlOperator.ErrorRet || Operation == AwlOperator.IgnoreNextError || Operation == AwlOperator.CheckErrorRet) && CompileUnit != null && CompileUnit.Parent.Blocktype == BlockClass.FB && !((IBlockBase)(ICodeBlock)CompileUnit.Parent).GetBlockAttribute(BlockAttribute.BlockHas_TemporaryCtrlBits))
			{
				if (isPlusPlc)
				{
					LogError(UId, BlockLogicError.InstructionNotAllowedIfBlockAttributeIsMissing, errorObject, "AR2");
				}
				else
				{
					LogError(UId, BlockLogicError.RetIfEnabledInTemporaryCtrlBitFreeFB, errorObject);
				}
			}
			if (!CheckAccessSection(errorObject))
			{
				result = false;
			}
			if (isPlusPlc)
			{
				// On a Plus PLC, each of these call forms is an error.
				if (Operation == AwlOperator.CallAsynchronous || Operation == AwlOperator.BlockCallUsingName || Operation == AwlOperator.CallFunction || Operation == AwlOperator.CallFunctionWithoutParameters || Operation == AwlOperator.CallSfbWithoutParameters || Operation == AwlOperator.CallFromLibrary)
				{
					LogError(UId, BlockLogicError.InstructionNotAllowedInBlocksNewerThanIECPLVersion1, errorObject);
					result = false;
				}
				// ClearS on an instance data block range, or any ClearNotSet, is reported with
				// "DI" only inside an FB.
				if ((Operation == AwlOperator.ClearS && Range == OperandRange.InstanceDataBlock) || Operation == AwlOperator.ClearNotSet)
				{
					if (CompileUnit.Parent.Blocktype == BlockClass.FB)
					{
						LogError(UId, BlockLogicError.InstructionNotAllowedIfBlockAttributeIsMissing, errorObject, "DI");
					}
				}
				// In an FC or FB, a Load or LoadToA2_1 of an IN or Temp interface member is an
				// error on a Plus PLC.
				if (Operands[0] != null && (CompileUnit.Parent.Blocktype == BlockClass.FC || CompileUnit.Parent.Blocktype == BlockClass.FB) && (Operation == AwlOperator.Load || Operation == AwlOperator.LoadToA2_1) && Operands[0].Operand is IInterfaceAccess && (((IInterfaceAccess)Operands[0].Operand).Section == Section.IN || ((IInterfaceAccess)Operands[0].Operand).Section == Section.Temp))
				{
					LogError(UId, BlockLogicError.AR2_InstructionNotAllowedIfBlockAttributeIsMissing, errorObject, UId);
					result = false;
				}
			}
			// The label is checked only when the statement has a label operand and the caller asks
			// for it.
			if (m_LabelOp != null && checkLabelTarget && !CheckLabel(errorObject, mnemonic))
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns true without checking when there is no compile unit or parent, no first operand,
		/// an operand that is not an interface access, or PinDirection.None.
		/// </summary>
		private bool CheckAccessSection(IErrorLogger errorObject)
		{
			if (CompileUnit == null || CompileUnit.Parent == null || Operands[0] == null || Operands[0].Operand == null)
			{
				return true;
			}
			IInterfaceAccess interfaceAccess = Operands[0].Operand as IInterfaceAccess;
			if (interfaceAccess == null)
			{
				return true;
			}
			if (PinDirection == PinDirection.None)
			{
				return true;
			}
			// The section is derived with an empty type array and false as the last argument, and
			// SyntaxCheck then judges it together with the pin direction, operation name and type
			// class.
			Section sectionFromIdent = IdentInfo.GetSectionFromIdent(interfaceAccess, IsPlusPlc(), new ISplSwType[0], false);
			if (!SyntaxCheck.CheckAccessSectionAndParamTypeIsAllowed(UId, TypeClass.Instruction, CheckTypeExceptionRule.NO_EXCEPTION, GateCheckExceptionRule.NO_EXCEPTION, IsPlusPlc(), false, interfaceAccess, sectionFromIdent, interfaceAccess.Type.TypeClass, interfaceAccess.Type.TypeClass == TypeClass.Alarm_Base_Type, PinDirection, PinDirection.ToString(), m_Operation.ToString(), new List<DataTypeConditions>(), out var errorInfo))
			{
				LogError(errorInfo, errorObject);
				return false;
			}
			// A passing check still logs the returned info when it carries a HelpId, but true is
			// returned.
			if (errorInfo.HelpId != null)
			{
				LogError(errorInfo, errorObject);
			}
			return true;
		}

		/// <summary>
		/// With a SyntaxCheck, validation is passed to CheckIsIdentValidSTL and any non-valid state
		/// is copied into Valid. Without one, the only error raised is for a label in the RCALL
		/// state.
		/// </summary>
		internal bool CheckLabel(IErrorLogger errorObject, Mnemonic mnemonic)
		{
			bool result = true;
			IEnumerable<CrossRefLocation> locations = m_LabelOp.Operand.Locations;
			if (SyntaxCheck != null)
			{
				result = CheckIsIdentValidSTL(m_LabelOp.UId, m_LabelOp.Operand, isAccessInstanceDB: false, null, errorObject, out var _, out var validState);
				if (validState != TokenProperty.IsValid)
				{
					Valid = validState;
				}
			}
			else if (m_LabelOp.Operand.IdentState == IdentStates.RCALL)
			{
				LogError(m_LabelOp.UId, BlockLogicError.RCallLabelMustBeReachableByBackwardJump, errorObject, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(m_LabelOp.Operand));
				Valid = TokenProperty.IsNotValidLabel;
				// Both Valid and m_LabelProperty are marked IsNotValidLabel, so the label state
				// and the statement state agree.
				m_LabelProperty = TokenProperty.IsNotValidLabel;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns null when the operand is not an instruction, when CallInfo is null, or when the
		/// instruction has no usage for this compile unit's RefID and call UId.
		/// </summary>
		private IIECPLObject GetCodeBlockForInstruction()
		{
			if (!(Operands[0].Operand is IInstruction instruction) || CallInfo == null)
			{
				return null;
			}
			IInstructionUsage instructionUsageForLocation = instruction.GetInstructionUsageForLocation(CallInfo.CompileUnit.RefID, CallInfo.UId);
			if (instructionUsageForLocation != null)
			{
				return instructionUsageForLocation.InstructionImplementation.GetCodeBlock(CallInfo.TemplateCompiler, copyBlockToPnv: false);
			}
			return null;
		}

		/// <summary>
		/// Operands[1] holds the instance operand. If it refers to a RefId that IdentManager no
		/// longer knows, the method returns false at once, without logging and without touching
		/// Valid.
		/// </summary>
		private bool CheckInstanceDB(IErrorLogger errorLogger, OperandRange operandRange, Mnemonic mnemonic)
		{
			bool result = true;
			if (Operands[1] != null && Operands[1].Operand != null && IdentManager.Get(Operands[1].Operand.RefId) == null)
			{
				return false;
			}
			if (Operands[1] != null)
			{
				IReference reference = Operands[1];
				if (SyntaxCheck != null)
				{
					// If the SyntaxCheck fails, the state it reports is stored in m_IDBProperty
					// and Valid, and the method returns before the callee checks.
					if (!CheckIsIdentValidSTL(reference.UId, reference.Operand, isAccessInstanceDB: true, null, errorLogger, out var _, out m_IDBProperty))
					{
						Valid = m_IDBProperty;
						return false;
					}
				}
				else if (reference.Operand == null || !reference.Operand.IsValid())
				{
					// Without a SyntaxCheck, a null or invalid instance operand logs
					// UserProgramError with its lexical text passed twice.
					string lexicalIdentString = StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(reference.Operand);
					errorLogger.LogError(reference.UId, BlockLogicError.UserProgramError, lexicalIdentString, lexicalIdentString);
					Valid = (m_IDBProperty = TokenProperty.IsNotValidOperand);
					return false;
				}
				if (Operands[0] != null)
				{
					bool isTemplateInstruction = false;
					// An instruction counts as a template instruction when CallInfo names a
					// TemplateCompiler other than the fixed IECPL compiler string.
					if (Operands[0].Operand is IInstruction && CallInfo != null && CallInfo.TemplateCompiler != null && CallInfo.TemplateCompiler != "Siemens.Welrator.IECPL")
					{
						isTemplateInstruction = true;
					}
					// An instance operand is an error when it is not expected. For example,
					// calling an FC with an instance gives a range of FC and FBFCExpected. The
					// same holds for a non-template instruction that needs no instance, and for
					// any interface-access callee.
					bool instanceNotExpected = operandRange == OperandRange.FC || operandRange == OperandRange.SFC
						|| (Operands[0].Operand is IInstruction && !(Operands[0].Operand as IInstruction).NeedsInstance() && !isTemplateInstruction)
						|| Operands[0].Operand is IInterfaceAccess;
					if (instanceNotExpected)
					{
						LogError(reference.UId, BlockLogicError.FBFCExpected, errorLogger, StringUtilities.GetMnemonicDependentUtilities(mnemonic).GetLexicalIdentString(reference.Operand));
						result = false;
					}
					else if (operandRange == OperandRange.FB || operandRange == OperandRange.SFB || operandRange == OperandRange.Default)
					{
						result &= CheckInstanceDBOfFB(operandRange, mnemonic, reference, errorLogger);
					}
				}
			}
			else if (operandRange == OperandRange.FB || operandRange == OperandRange.SFB || (Operands[0] != null && Operands[0].Operand is IInstruction && ((IInstruction)Operands[0].Operand).NeedsInstance()))
			{
				bool instanceRequired = true;
				// An interface-access callee whose type is Instance or BRIVOBEX_ARRAY_OF_INSTANCE
				// supplies its own instance, so no error is logged.
				if (Operands[0].Operand is IInterfaceAccess)
				{
					TypeClass typeClass = ((IInterfaceAccess)Operands[0].Operand).Type.TypeClass;
					if (typeClass == TypeClass.Instance || typeClass == TypeClass.BRIVOBEX_ARRAY_OF_INSTANCE)
					{
						instanceRequired = false;
					}
				}
				if (instanceRequired)
				{
					LogError(Operands[0].UId, BlockLogicError.InstanceAreaRequired, errorLogger);
					result = false;
				}
			}
			// On failure m_IDBProperty becomes IsNotValid, and Valid is lowered only if it is
			// still IsValid.
			if (!result)
			{
				m_IDBProperty = TokenProperty.IsNotValid;
				if (Valid == TokenProperty.IsValid)
				{
					Valid = m_IDBProperty;
				}
			}
			return result;
		}
	}
}
