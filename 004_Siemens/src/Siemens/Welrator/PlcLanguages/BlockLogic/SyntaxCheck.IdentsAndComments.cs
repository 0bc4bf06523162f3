/*
 * Validates PLC identifiers (operands), parses operands and initial values, and manages element
 * comments and cross-reference locations for a compile unit. Nearly every identifier check is a
 * thin wrapper around CheckIsIdentValidInternal that differs only in the display name, gate
 * exception rule, flags, target language, data-type conditions and source language it passes. The
 * single-error overloads keep only the first ErrorInfo of the returned list. The comment methods
 * need identification.DataTag to be an ICompileUnit and hand the work to its element-comment
 * dictionary. Cross-reference deletion and ident lookup act only when the identification's context
 * identifier equals CoreObject.Id.
 */
using Siemens.Automation.AppModeling.Api;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Hwcn.Itf.SystemDataUtilities;
using Siemens.Welrator.Lang.AstModel.DOLInternal;
using Siemens.Welrator.Lang.AstModel.DOLInternal.Logic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Api;
using Siemens.Welrator.Lang.Evaluators.Statements;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.Proxy;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.LegacyDefinitionsTable;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLInternal.Internal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.NamedValue.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;
using Siemens.Welrator.Lang.NamedValueTypes.Tia.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Translation.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.Tia;
using Siemens.Welrator.PlcLanguages.BlockAnalysis;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Automation.Basics;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
	{
		/// <summary>
		/// Runs the plain identifier check with uid 0 inside a DontRegister scope of the ident
		/// manager, then turns the first error's help id into a RolloutInfo. It logs that help id
		/// to the feedback context and maps the message class: ERROR gives Error, WARNING gives
		/// Warning, and any other class gives Info. It returns null when the ident passes or when
		/// its first error carries no help id.
		/// </summary>
		public Siemens.Automation.Basics.DataBinding.IErrorInfo CheckIdent(IIdent ident)
		{
			ErrorInfo errorInfo;
			// The using block disposes the registration scope once the check returns or throws, so
			// DontRegister covers only this check.
			using (IdentManager.Register(IdentManagerRegisterMode.DontRegister))
			{
				CheckIsIdentValid(0, ident, out errorInfo);
			}
			// When the check reports no errors, errorInfo stays default, its HelpId is null or
			// empty, and the method returns null.
			if (!string.IsNullOrEmpty(errorInfo.HelpId))
			{
				Siemens.Automation.CommonServices.MessageCellParameters messageCellParamters = new Siemens.Automation.CommonServices.MessageCellParameters(null, errorInfo.Params);
                // The feedback context is fetched lazily from the feedback service's default
                // context and kept in m_FeedbackContext for later calls.
                if (m_FeedbackContext == null)
				{
					m_FeedbackContext = WorkingContextExtensionFacade.Instance.GetCommonService<Siemens.Automation.CommonServices.IFeedbackService>(WorkingContext).DefaultContext;
				}
				Siemens.Automation.CommonServices.IMessageCell messageCell = m_FeedbackContext.Log("FeedbackBlocklogic", errorInfo.HelpId, Siemens.Automation.CommonServices.DisplayStrategy.UserDefined, messageCellParamters);
				Siemens.Automation.CommonServices.MessageClass messageClass = messageCell.FeedbackMessageClass;
				Siemens.Automation.Basics.DataBinding.ErrorState state = Siemens.Automation.Basics.DataBinding.ErrorState.Info;
				if (messageClass == Siemens.Automation.CommonServices.MessageClass.ERROR)
				{
					state = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
				}
				else if (messageClass == Siemens.Automation.CommonServices.MessageClass.WARNING)
				{
					state = Siemens.Automation.Basics.DataBinding.ErrorState.Warning;
				}
				Siemens.Automation.UI.Controls.RolloutInfo rolloutInfo = new Siemens.Automation.UI.Controls.RolloutInfo(messageCell.Text, state);
				return rolloutInfo;
			}
			return null;
		}

		/// <summary>
		/// A null ident is passed on with state 0 instead of dereferencing IdentState.
		/// </summary>
		public bool CheckUnitIdentStates(int uid, IIdent ident, ref IList<ErrorInfo> errorInfoList)
		{
			return UnitSyntaxCheck.CheckUnitIdentStates(uid, ident, (IdentStates)(((object)ident != null) ? ident.IdentState : 0), errorInfoList);
		}

		public ErrorInfo GetErrorInfoFromUnitIdentState(int uid, IIdent ident, IdentStates state)
		{
			return UnitSyntaxCheck.GetErrorInfoFromUnitIdentState(uid, ident, state);
		}

		/// <summary>
		/// Runs the base check with no display name, no gate exception, all flags false, undefined
		/// languages and no data-type conditions. It returns the validity result and keeps only the
		/// first error, or the default ErrorInfo if there is none.
		/// </summary>
		public bool CheckIsIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			List<ErrorInfo> errorInfoList;
			TypeClass opType;
			bool result = CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, false, false, false, ProgrammingLanguage.Undefined, null, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
			if (errorInfoList.Count > 0)
			{
				errorInfo = errorInfoList[0];
			}
			return result;
		}

		/// <summary>
		/// Same as the base overload, except that the data-type conditions are forwarded so the
		/// operand's type can be checked against them.
		/// </summary>
		public bool CheckIsIdentValid(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			List<ErrorInfo> errorInfoList;
			TypeClass opType;
			bool result = CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, false, false, false, ProgrammingLanguage.Undefined, dataTypeConditionsList, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
			if (errorInfoList.Count > 0)
			{
				errorInfo = errorInfoList[0];
			}
			return result;
		}

		/// <summary>
		/// Differs from the base check only in passing true for the sixth argument, the flag that
		/// the other instruction variants also set.
		/// </summary>
		public bool CheckIsInstructionIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			List<ErrorInfo> errorInfoList;
			TypeClass opType;
			bool result = CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, false, true, false, ProgrammingLanguage.Undefined, null, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
			if (errorInfoList.Count > 0)
			{
				errorInfo = errorInfoList[0];
			}
			return result;
		}

		/// <summary>
		/// Same instruction check, but it returns the whole error list instead of only the first
		/// entry.
		/// </summary>
		public bool CheckIsInstructionIdentValid(int uid, IIdent ident, out List<ErrorInfo> errorInfoList)
		{
			TypeClass opType;
			return CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, false, true, false, ProgrammingLanguage.Undefined, null, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
		}

		/// <summary>
		/// Compile variant of the instruction check: it also sets the seventh argument to true and
		/// passes the target language to convert to.
		/// </summary>
		public bool CheckIsInstructionIdentValidCompile(int uid, IIdent ident, ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
		{
			TypeClass opType;
			return CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, false, true, true, convertToLanguage, null, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
		}

		/// <summary>
		/// The FLG variants are the only callers that pass a display name and gate exception rule.
		/// They also pass the isAccessInstanceDB flag through as the fifth argument.
		/// </summary>
		public bool CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
		{
			TypeClass opType;
			return CheckIsIdentValidInternal(uid, ident, displayName, gateException, isAccessInstanceDB, false, false, ProgrammingLanguage.Undefined, null, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
		}

		public bool CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
		{
			TypeClass opType;
			return CheckIsIdentValidInternal(uid, ident, displayName, gateException, isAccessInstanceDB, false, false, ProgrammingLanguage.Undefined, dataTypeConditionsList, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
		}

		/// <summary>
		/// Compile form of the FLG check, which adds the compile flag and the conversion target
		/// language.
		/// </summary>
		public bool CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
		{
			TypeClass opType;
			return CheckIsIdentValidInternal(uid, ident, displayName, gateException, isAccessInstanceDB, false, true, convertToLanguage, null, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
		}

		public bool CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
		{
			TypeClass opType;
			return CheckIsIdentValidInternal(uid, ident, displayName, gateException, isAccessInstanceDB, false, true, convertToLanguage, dataTypeConditionsList, ProgrammingLanguage.Undefined, false, out errorInfoList, out opType);
		}

		/// <summary>
		/// Checks an STL operand with ProgrammingLanguage.STL as the source language and classifies
		/// the operand for the caller. On success the property stays VAR_OR_CONST. On failure the
		/// four errors are tested in order, and any of them gives ABSOLUTE_VAR. If none of them is
		/// present, a missing read-only error gives CONSTANT, while a present read-only error
		/// leaves VAR_OR_CONST. For example, a list with both BL_ILLEGAL_PARAMETER_FORM and
		/// BL_STL_READ_ONLY_VARIABLE gives ABSOLUTE_VAR, because the earlier test wins.
		/// </summary>
		public bool CheckIsIdentValidSTL(int uid, IIdent ident, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, bool compileCheck, bool isCallParam, out List<ErrorInfo> errorInfoList, out TokenProperty operandProperty)
		{
			operandProperty = TokenProperty.VAR_OR_CONST;
			TypeClass opType;
			bool result = CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, isAccessInstanceDB, false, compileCheck, ProgrammingLanguage.Undefined, dataTypeConditionsList, ProgrammingLanguage.STL, isCallParam, out errorInfoList, out opType);
			if (!result)
			{
				if (FindHelpId(errorInfoList, BlockLogicError.BL_CANT_ACCESS_ABSOLUTE_VAR_IN_INST))
				{
					operandProperty = TokenProperty.ABSOLUTE_VAR;
				}
				else if (FindHelpId(errorInfoList, BlockLogicError.BL_CANT_COMPARE_STRING_CHARS_CONSTANT))
				{
					operandProperty = TokenProperty.ABSOLUTE_VAR;
				}
				else if (FindHelpId(errorInfoList, BlockLogicError.BL_ILLEGAL_CONSTANT_CMP_INSTRUCTION))
				{
					operandProperty = TokenProperty.ABSOLUTE_VAR;
				}
				else if (FindHelpId(errorInfoList, BlockLogicError.BL_ILLEGAL_PARAMETER_FORM))
				{
					operandProperty = TokenProperty.ABSOLUTE_VAR;
				}
				else if (!FindHelpId(errorInfoList, BlockLogicError.BL_STL_READ_ONLY_VARIABLE))
				{
					operandProperty = TokenProperty.CONSTANT;
				}
			}
			return result;
		}

		/// <summary>
		/// Same as the base check, but with ProgrammingLanguage.BRIVOBEX as the source language in
		/// the tenth argument.
		/// </summary>
		public bool CheckIsIdentValidBRIVOBEX(int uid, IIdent ident, out ErrorInfo errorInfo)
		{
			errorInfo = default(ErrorInfo);
			List<ErrorInfo> errorInfoList;
			TypeClass opType;
			bool result = CheckIsIdentValidInternal(uid, ident, string.Empty, GateCheckExceptionRule.NoException, false, false, false, ProgrammingLanguage.Undefined, null, ProgrammingLanguage.BRIVOBEX, false, out errorInfoList, out opType);
			if (errorInfoList.Count > 0)
			{
				errorInfo = errorInfoList[0];
			}
			return result;
		}

		/// <summary>
		/// Checks an indexed variable access and also returns character ranges that the caller can
		/// highlight.
		/// </summary>
		public bool CheckVariableIndex(int uid, IIdent ident, GateCheckExceptionRule gateException, out List<ErrorInfo> errorInfoList, out CharacterRange[] highlightArray)
		{
			return CheckVariableIndexInternal(uid, ident, gateException, false, ProgrammingLanguage.Undefined, out errorInfoList, out highlightArray);
		}

		/// <summary>
		/// Compile variant: it passes true and the target language, and it discards the highlight
		/// ranges.
		/// </summary>
		public bool CheckVariableIndexCompile(int uid, IIdent ident, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
		{
			CharacterRange[] highlightArray;
			return CheckVariableIndexInternal(uid, ident, gateException, true, convertToLanguage, out errorInfoList, out highlightArray);
		}

		[Obsolete("use InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue)")]
		public bool InitValue(string valueString, out IInitInfo initValue)
		{
			// Gets the parser from GetInitValueParser with a null compile unit and parses without
			// any expected type.
			return ((ISyntaxCheckParserSupplier)this).GetInitValueParser((ICompileUnit)null).InitValue(valueString, out initValue);
		}

		/// <summary>
		/// Tries ParserUtilities.ParseStandardValue first and returns true as soon as that produces
		/// a value. Only when it returns null does the full init-value parser run. The
		/// ignore-type-qualifier flag reaches only that fallback parser.
		/// </summary>
		public bool InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier = false)
		{
			initValue = ParserUtilities.ParseStandardValue(valueString, expectedType);
			if (initValue != null)
			{
				return true;
			}
			return ((ISyntaxCheckParserSupplier)this).GetInitValueParser((ICompileUnit)null).InitValue(valueString, expectedType, out initValue, isgnoreTypeQualifier);
		}

		/// <summary>
		/// Returns the display text of the ident stored under refId. checkIt is true when the ident
		/// is not valid, so the caller knows to check it again. If the identification belongs to
		/// another context, the method returns null and checkIt stays true.
		/// </summary>
		public string GetLexicalIdent(IIdentification identification, int refId, out bool checkIt)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			// checkIt is set before the early return so that the out parameter is assigned on
			// every path.
			checkIt = true;
			if (!CoreObject.Id.Equals(identification.ContextIdentifier))
			{
				return null;
			}
			IIdent ident = IdentManager.Get(refId);
			checkIt = !ident.IsValid();
			return ident.Display();
		}

		public IIdent GetIdent(int refId)
		{
			return IdentManager.Get(refId);
		}

		/// <summary>
		/// Parses an operand string into an ident without registering it, and returns null when
		/// parsing fails. WorkingContext and IdentManager must already be set. The parser is chosen
		/// by the current mnemonic.
		/// </summary>
		public IIdent Operand(string operandString, CrossRefLocation? xRefLocation)
		{
			if (WorkingContext == null)
			{
				throw new InvalidOperationException("WorkingContext cannot be null!");
			}
			if (IdentManager == null)
			{
				throw new InvalidOperationException("IdentManager cannot be null!");
			}
			Parser instance = GetInitialValueParserInstance(GetCurrentMnemonic());
			// If the lock cannot be taken, the method throws before entering try, so Unlock runs
			// only after a lock that succeeded.
			if (!instance.Lock())
			{
				throw new BlockLogicException("Cannot lock parser");
			}
			try
			{
				// The working context, feedback context and ident manager are set on the parser
				// for every call, so the parse uses this checker's contexts.
				instance.WorkingContext = WorkingContext;
				instance.FeedbackContext = FeedbackContext;
				instance.IdentManager = IdentManager;
				using (IdentManager.Register(IdentManagerRegisterMode.DontRegister))
				{
                    IIdent ident;
                    int[] errorColumns;
					// The error columns the parser reports are discarded, and a failure reaches
					// the caller only as a null result.
					if (!instance.Operand(operandString, out ident, out errorColumns, xRefLocation))
					{
						return null;
					}
					return ident;
				}
			}
			finally
			{
				instance.Unlock();
			}
		}

		/// <summary>
		/// Looks up a comment text by its dictionary id in the compile unit. It throws
		/// BlockLogicException("unit") when DataTag is not an ICompileUnit.
		/// </summary>
		public string Comment(int dictId, IIdentification identification)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			ICompileUnit compileUnit = identification.DataTag as ICompileUnit;
			if (compileUnit == null)
			{
				throw new BlockLogicException("unit");
			}
			return ((IElementCommentDictionary)compileUnit).GetElementComment(dictId);
		}

		/// <summary>
		/// Adds a comment to the unit's dictionary and returns the id under which it was stored.
		/// </summary>
		public int NewComment(string comment, IIdentification identification)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			ICompileUnit compileUnit = identification.DataTag as ICompileUnit;
			if (compileUnit == null)
			{
				throw new BlockLogicException("unit");
			}
			return ((IElementCommentDictionary)compileUnit).AddElementComment(comment);
		}

		public bool CommentHasTranslations(int dictId, IIdentification identification)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			ICompileUnit compileUnit = identification.DataTag as ICompileUnit;
			if (compileUnit == null)
			{
				throw new BlockLogicException("unit");
			}
			return ((IElementCommentDictionary)compileUnit).CommentHasTranslations(dictId);
		}

		/// <summary>
		/// Replaces the text under dictId after checking the arguments in this order:
		/// identification, changedComment, then the compile unit. The text is limited to 32766
		/// characters, so a length of 32767 or more is rejected.
		/// </summary>
		public bool ChangeComment(int dictId, string changedComment, IIdentification identification, out Siemens.Automation.CommonServices.IMessageCell messageCell)
		{
			messageCell = null;
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			if (changedComment == null)
			{
				throw new ArgumentNullException("changedComment");
			}
			ICompileUnit compileUnit = identification.DataTag as ICompileUnit;
			if (compileUnit == null)
			{
				throw new BlockLogicException("unit");
			}
			// A 32766-character text is accepted, while a 32767-character text logs
			// BL_STRING_TOO_LONG into messageCell, returns false and leaves the dictionary
			// unchanged.
			if (changedComment.Length >= 32767)
			{
				messageCell = FeedbackContext.Log("FeedbackBlocklogic", "BL_STRING_TOO_LONG", Siemens.Automation.CommonServices.DisplayStrategy.UserDefined, (Siemens.Automation.CommonServices.MessageCellParameters)null);
				return false;
			}
			((IElementCommentDictionary)compileUnit).UpdateElementComment(dictId, changedComment);
			return true;
		}

		/// <summary>
		/// Returns true whenever no exception is thrown, whatever the dictionary does with dictId.
		/// </summary>
		public bool DeleteComment(int dictId, IIdentification identification)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			ICompileUnit compileUnit = identification.DataTag as ICompileUnit;
			if (compileUnit == null)
			{
				throw new BlockLogicException("unit");
			}
			((IElementCommentDictionary)compileUnit).DeleteElementComment(dictId);
			return true;
		}

		/// <summary>
		/// Removes the cross-reference location of refId in this unit. The location's NetId is the
		/// unit's RefID and its UId is uId. The direct cast throws if DataTag is not an
		/// ICompileUnit.
		/// </summary>
		public virtual void DeleteUId(int refId, int uId, IIdentification identification)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			if (!CoreObject.Id.Equals(identification.ContextIdentifier))
			{
				return;
			}
			CrossRefLocation xrefLocation = default(CrossRefLocation);
			ICompileUnit compileUnit = (ICompileUnit)identification.DataTag;
			xrefLocation.NetId = compileUnit.RefID;
			xrefLocation.UId = uId;
			IdentManager.DeleteLocation(xrefLocation, refId);
		}

		/// <summary>
		/// Deletes many locations in one call. NetId is set once from the unit, and only the UId
		/// changes for each pair. An empty array deletes nothing.
		/// </summary>
		public void DeleteUId(LocationPair[] locationPairArray, IIdentification identification)
		{
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			if (locationPairArray == null)
			{
				throw new ArgumentNullException("locationPairArray");
			}
			if (!CoreObject.Id.Equals(identification.ContextIdentifier))
			{
				return;
			}
			ICompileUnit compileUnit = (ICompileUnit)identification.DataTag;
			CrossRefLocation xrefLocation = default(CrossRefLocation);
			xrefLocation.NetId = compileUnit.RefID;
			// CrossRefLocation is a struct, so each DeleteLocation call receives the current NetId
			// and UId values, and reusing one variable is sound.
			foreach (LocationPair locationPair in locationPairArray)
			{
				xrefLocation.UId = locationPair.UId;
				IdentManager.DeleteLocation(xrefLocation, locationPair.RefId);
			}
		}

		/// <summary>
		/// Only tag data, constant tag data, data blocks and code blocks, matched with IsTypeOf,
		/// can become operands. A null object returns false, and identification is not used.
		/// </summary>
		public bool CanInsertAsOperand(ICoreObject coreObject, IIdentification identification)
		{
			if (coreObject != null)
			{
				if (coreObject.GetObjectType().IsTypeOf(EAMTZTagData.FullName))
				{
					return true;
				}
				if (coreObject.GetObjectType().IsTypeOf(SimaticConstantTagData.FullName))
				{
					return true;
				}
				if (coreObject.GetObjectType().IsTypeOf(DataBlockData.FullName))
				{
					return true;
				}
				if (coreObject.GetObjectType().IsTypeOf(CodeBlockData.FullName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates an imported ident at the location formed by the unit's RefID and uId, named
		/// after the object, and returns its RefId. It returns 0 for a null object, an object type
		/// that cannot be inserted, or an object without ICoreAttributes. messageCell is always
		/// null here, and no context check is done.
		/// </summary>
		public int InsertOperand(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell)
		{
			messageCell = null;
			if (identification == null)
			{
				throw new ArgumentNullException("identification");
			}
			if (coreObject != null && CanInsertAsOperand(coreObject, identification))
			{
				ICompileUnit compileUnit = (ICompileUnit)identification.DataTag;
				CrossRefLocation xrefLocation = default(CrossRefLocation);
				xrefLocation.NetId = compileUnit.RefID;
				xrefLocation.UId = uId;
				if (!(coreObject.GetAttributeSet(typeof(ICoreAttributes)) is ICoreAttributes coreAttributes))
				{
					return 0;
				}
				return IdentManager.IdentFactory.CreateIdent(xrefLocation, coreAttributes.Name, OperandScope.IMPORTED).RefId;
			}
			return 0;
		}

		/// <summary>
		/// Compares help ids case-insensitively with the invariant culture and stops at the first
		/// match. A null list, or a null or empty help id, gives false.
		/// </summary>
		public bool FindHelpId(List<ErrorInfo> errorInfoList, string helpId)
		{
			if (errorInfoList == null || helpId == null || string.IsNullOrEmpty(helpId))
			{
				return false;
			}
			for (int i = 0; i < errorInfoList.Count; i++)
			{
				if (helpId.Equals(errorInfoList[i].HelpId, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		protected bool FindHelpId(List<ErrorInfo> errorInfoList, BlockLogicError feedbackNumber)
		{
			// The BlockLogicError value is converted to its integer feedback number, and the
			// search is done on that number.
			return FindHelpId(errorInfoList, (int)feedbackNumber);
		}

		/// <summary>
		/// A feedback number of 0 always gives false, so 0 never matches an error that has no
		/// number.
		/// </summary>
		public bool FindHelpId(List<ErrorInfo> errorInfoList, int feedbackNumber)
		{
			if (errorInfoList == null || feedbackNumber == 0)
			{
				return false;
			}
			for (int i = 0; i < errorInfoList.Count; i++)
			{
				if (feedbackNumber == errorInfoList[i].FeedbackNumber)
				{
					return true;
				}
			}
			return false;
		}
	}
}
