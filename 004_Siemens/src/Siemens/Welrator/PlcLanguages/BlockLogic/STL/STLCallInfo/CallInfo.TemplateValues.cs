/*
 * Keeps a call's template values (type, cardinality and operation dictionaries) and the call's
 * parameters in step with each other. It refreshes cross-reference access kinds, syncs the
 * instruction operand's private compiler selector, and rebuilds the parameter list when the
 * computed cardinalities change. InitTemplateValues must run before SetTemplateValuesOperands or
 * any check, because those read the three dictionaries it creates, and all three share one operand
 * array. Library-specific call-update and syntax-check helpers map connected values and formal
 * parameter numbers onto entries of m_Para by position.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.TechnologicalService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
	public partial class CallInfo : ICallInfo, ICallInfoInternal, ICallInfoRegenerate, ICallInfoUpload
	{
		/// <summary>
		/// Refreshes access kinds for the instance DB and for each connected actual operand; it
		/// does nothing when only errors are logged or when neither interface is known.
		/// </summary>
		private void UpdateSymbolXRefs()
		{
			if (LogOnlyError)
			{
				return;
			}
			if ((object)GenericInterface != null || (object)BlockInterfaceInfo != null)
			{
				IdentXRefLocationUpdateForSymbolPathRequested identXRefLocationUpdateForSymbolPathRequested = new IdentXRefLocationUpdateForSymbolPathRequested(CompileUnit, GenericInterface, BlockInterfaceInfo);
				if (Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxCheck.IsIdentMultiInstance(IDB))
				{
					// A location recorded as a multi-instance component is reclassified: InOut
					// storage becomes read/write, and any other section, including an IDB that is
					// not an ISimaticStorage (null Section), becomes a multi-instance call.
					if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.TryGetXRefLocationFromIdent(IDB, CompileUnit.RefID, IDB_UId, out var xRefLocation) && xRefLocation.AccessKind == CrossRefAccessKind.MultiInstanceComponent)
					{
						xRefLocation.AccessKind = (((IDB as ISimaticStorage)?.Section != Section.InOut) ? CrossRefAccessKind.MultiInstanceCall : CrossRefAccessKind.ReadWrite);
					}
					IDB.UpdateLocation(xRefLocation);
				}
				identXRefLocationUpdateForSymbolPathRequested.UpdateAccessKind(IDB, IDB_UId, true);
				if (Para != null)
				{
					for (int i = 0; i < Para.Length; i++)
					{
						Parameter parameter = Para[i];
						// Parameters without an operand have no cross reference to update and are
						// skipped.
						if (parameter.Operand != null)
						{
							identXRefLocationUpdateForSymbolPathRequested.UpdateAccessKind(parameter.Operand.Operand, parameter.Operand.UId, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each dictionary is bound to this call and tagged with its template kind; they have no
		/// operands until SetTemplateValuesOperands assigns them.
		/// </summary>
		private void InitTemplateValues()
		{
			m_templateType = new CallInfoTemplateValuesDictionary<string, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>(this, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Type);
			m_templateCardinality = new CallInfoTemplateValuesDictionary<string, int>(this, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Cardinality);
			m_templateOperation = new CallInfoTemplateValuesDictionary<string, string>(this, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Operation);
		}

		/// <summary>
		/// The same array goes to all three dictionaries, so they always see one operand list.
		/// </summary>
		public void SetTemplateValuesOperands(Siemens.Welrator.PlcLanguages.BlockLogic.IReference[] op)
		{
			m_templateType.Operands = op;
			m_templateCardinality.Operands = op;
			m_templateOperation.Operands = op;
		}

		/// <summary>
		/// Returns false when only errors are logged or when the type dictionary's operand check
		/// fails, otherwise true. templateValuesAlreadySet starts true and is cleared if the
		/// compiler selector had to be rewritten or if the type check reports the values were not
		/// yet set.
		/// </summary>
		private bool TryCheckAndSetTemplateValuesAndImplementationForTheOperand(out bool templateValuesAlreadySet)
		{
			templateValuesAlreadySet = true;
			if (m_LogOnlyError)
			{
				return false;
			}
			Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instruction = m_templateType.Operands?[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction;
			string templateCompiler = TemplateCompiler;
			// With the fixed default selector literal, or with no instruction operand, selector
			// syncing is skipped entirely.
			if (templateCompiler != "Siemens.Simatic.IECPL" && instruction != null)
			{
				IInstructionUsage instructionUsageForLocation = instruction.GetInstructionUsageForLocation(CompileUnit.RefID, UId);
				string privateCompilerSelector = instructionUsageForLocation.PrivateCompilerSelector.GetPrivateCompilerSelector();
				if (privateCompilerSelector != templateCompiler)
				{
					templateValuesAlreadySet = false;
					// The selector is read from the usage at this call's own UId, but it is
					// written to the usage at the first operand's UId.
					IInstructionUsage instructionUsageForLocation2 = instruction.GetInstructionUsageForLocation(CompileUnit.RefID, m_templateType.Operands[0].UId);
					instructionUsageForLocation2.PrivateCompilerSelector.SetPrivateCompilerSelector(templateCompiler);
				}
			}
			if (!m_templateType.TryCheckTemplateValueOperand(out var isSet))
			{
				return false;
			}
			// Both conditions must hold, e.g. a matching selector (true) combined with isSet false
			// yields false.
			templateValuesAlreadySet &= isSet;
			if (instruction != null)
			{
				// Implementation details are recorded at the first operand's location with the
				// current template compiler, even when the selector already matched.
				instruction.SetImplementationDetailsForLocation(CompileUnit.RefID, m_templateType.Operands[0].UId, templateCompiler);
			}
			return true;
		}

		public void CheckAndSetTemplateValuesAndImplementationForTheOperand()
		{
			// Both the success result and the already-set flag are discarded.
			TryCheckAndSetTemplateValuesAndImplementationForTheOperand(out var _);
		}

		/// <summary>
		/// Builds parallel name and value lists with one entry for each cardinality template
		/// parameter of GenericInterface, in TemplateParameterInfo order.
		/// </summary>
		private void GetTemplateCardinality(out List<string> cardName, out List<int> cardValue)
		{
			cardName = new List<string>();
			cardValue = new List<int>();
			List<string> templateTypeNames = new List<string>();
			List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> templateTypes = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>();
			List<string> templateOperationNames = new List<string>();
			List<string> templateOperations = new List<string>();
			// Keys and values are copied in separate passes and later paired by position, so both
			// enumerations must yield the same order.
			foreach (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType value in TemplateType.Values)
			{
				templateTypes.Add(value);
			}
			foreach (string key in TemplateType.Keys)
			{
				templateTypeNames.Add(key);
			}
			foreach (string value2 in TemplateOperation.Values)
			{
				templateOperations.Add(value2);
			}
			foreach (string key2 in TemplateOperation.Keys)
			{
				templateOperationNames.Add(key2);
			}
			// Without a usable first type (empty, INVALID or zero type class), all four lists
			// become null, so the library service receives no type or operation data, not even the
			// operations.
			if (templateTypes.Count == 0 || templateTypes[0].TypeClass == TypeClass.INVALID || templateTypes[0].TypeClass == 0)
			{
				templateTypes = null;
				templateTypeNames = null;
				templateOperations = null;
				templateOperationNames = null;
			}
			foreach (TemplateParameter item in GenericInterface.TemplateParameterInfo)
			{
				if (item.Type == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Cardinality)
				{
					int cardinality = ((IInstructionInternal)GenericInterface).LibraryElementServices.GetTemplateCardinality(item.Name, templateTypeNames, templateTypes, templateOperationNames, templateOperations, TemplateCompiler ?? "Siemens.Simatic.IECPL");
					// -1 from the library service means it gave no answer, so the per-instruction
					// lookup by display name is used.
					if (cardinality == -1)
					{
						cardinality = TemplateValuesSTL.CardinalityForInstruction(((IIdent)GenericInterface).Display());
					}
					// Any non-positive result falls back to the parameter's Min; e.g. service -1,
					// fallback 0 and Min 2 give 2.
					cardinality = ((cardinality > 0) ? cardinality : item.Min);
					cardName.Add(item.Name);
					cardValue.Add(cardinality);
				}
			}
		}

		/// <summary>
		/// Whether the called instruction has a template parameter of kind cardinality.
		/// </summary>
		private bool NeedCardinality()
		{
			return GenericInterface.TemplateParameterInfo.Any(item => item.Type == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType.Cardinality);
		}

		/// <summary>
		/// Re-expands the parameter list when the cardinalities change, skipping calls that are in
		/// an error-only state, lack parameters or an interface, still await a call update, or have
		/// no cardinality parameter or expanded info.
		/// </summary>
		public void UpdateTemplateCardinality()
		{
			if (LogOnlyError || m_Para == null || m_GenericInterface == null)
			{
				return;
			}
			if (IdentRequiresCallUpdate.InstructionIdentNeedsUpdate(m_GenericInterface))
			{
				return;
			}
			if (!NeedCardinality() || m_LibraryParameterExpanded == null)
			{
				return;
			}
			// The current cardinalities are snapshotted before GetTemplateCardinality so the old
			// and new values can be compared.
			List<string> oldCardName = new List<string>();
			List<int> oldCardValue = new List<int>();
			foreach (int value2 in TemplateCardinality.Values)
			{
				oldCardValue.Add(value2);
			}
			foreach (string key in TemplateCardinality.Keys)
			{
				oldCardName.Add(key);
			}
			GetTemplateCardinality(out var cardName, out var cardValue);
			// Equal names and values in the same order mean the parameter list already fits the
			// cardinalities.
			if (cardName.SequenceEqual(oldCardName) && cardValue.SequenceEqual(oldCardValue))
			{
				return;
			}
			List<string> templateTypeNames = new List<string>();
			List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType> templateTypes = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>();
			foreach (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType value3 in TemplateType.Values)
			{
				templateTypes.Add(value3);
			}
			foreach (string key2 in TemplateType.Keys)
			{
				templateTypeNames.Add(key2);
			}
			// A null result from the expansion leaves the old parameters, cardinalities and
			// expanded info unchanged.
			Siemens.Welrator.PlcLanguages.PLInterface.ILibraryParameterInfo[] libraryParameterInfosAfterExpandBIISorted = GenericInterface.GetLibraryParameterInfosAfterExpandBIISorted(templateTypeNames.ToArray(), templateTypes.ToArray(), cardName.ToArray(), cardValue.ToArray());
			if (libraryParameterInfosAfterExpandBIISorted == null)
			{
				return;
			}
			Parameter[] newPara = new Parameter[libraryParameterInfosAfterExpandBIISorted.Length];
			// Each old parameter is moved by name to its index in the new expansion, and one that
			// is absent is deleted; e.g. old X1, X2, X3 against new X1, X2 deletes X3. New slots
			// with no old counterpart stay null.
			for (int k = 0; k < m_LibraryParameterExpanded.Length; k++)
			{
				bool found = false;
				int newIndex = 0;
				while (newIndex < newPara.Length)
				{
					if (libraryParameterInfosAfterExpandBIISorted[newIndex].Name == m_LibraryParameterExpanded[k].Name)
					{
						newPara[newIndex] = m_Para[k];
						found = true;
						break;
					}
					newIndex++;
				}
				if (!found)
				{
					DeleteParameter(m_Para[k]);
				}
			}
			// A repeated cardinality name keeps the last value.
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			for (int l = 0; l < cardName.Count; l++)
			{
				dictionary[cardName[l]] = cardValue[l];
			}
			// The cardinalities, parameter array, count and expanded info are replaced together,
			// so m_Para[i] keeps matching m_LibraryParameterExpanded[i].
			TemplateCardinality = dictionary;
			m_Para = newPara;
			ParaNum = m_Para.Length;
			m_LibraryParameterExpanded = libraryParameterInfosAfterExpandBIISorted;
		}

		/// <summary>
		/// Writes values that the library element supplies for the new instruction into matching
		/// parameters as constants. success is false only when connected values exist and the
		/// caller wants to keep used parameters; every other early exit counts as success.
		/// </summary>
		private void LibSpecificCallUpdate(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction oldInstruction, bool keepUsedParameters, out bool success)
		{
			success = true;
			if (oldInstruction == null || GenericInterface == null)
			{
				return;
			}
			Siemens.Welrator.PlcLanguages.PLInterface.LibElement.LibSpecificCallUpdate.ProvideNewActualValues(oldInstruction, GenericInterface, out var newActualValues, out var connectedParams);
			if (newActualValues == null || connectedParams == null || newActualValues.Length != connectedParams.Length)
			{
				return;
			}
			if (connectedParams.Length != 0 && keepUsedParameters)
			{
				success = false;
				return;
			}
			for (int i = 0; m_Para != null && i < m_Para.Length; i++)
			{
				string connectedParam = null;
				for (int j = 0; j < newActualValues.Length; j++)
				{
					// Names are compared case-insensitively and the first match wins; index j
					// pairs the value name with connectedParams[j].
					if (LibraryParameterExpanded[i].Name.ToUpperInvariant() == newActualValues[j].ToUpperInvariant())
					{
						connectedParam = connectedParams[j];
						break;
					}
				}
				if (connectedParam != null)
				{
					Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand = null;
					// Each connected value gets a fresh UId location and is parsed against the
					// formal type class of parameter i + 1, since parameter numbers are one-based.
					CrossRefLocation operandXRefLocation = OperandGenerator.GetOperandXRefLocation(AwlOperator.NOP, CompileUnit.RefID, UidProvider.GetUId());
					ISplSwType formalSWType = GetFormalSWType(i + 1);
					Parser.Operand(connectedParam, out operand, out var _, operandXRefLocation, formalSWType.TypeClass);
					// If parsing yields no operand, the parameter is left as it was.
					if (operand != null)
					{
						// The old operand's location and tokens are removed first so its cross
						// reference does not outlive the replacement.
						if (m_Para[i].Operand != null && m_Para[i].Operand.Operand != null)
						{
							m_Para[i].Operand.Operand.DeleteLocation(CompileUnit.RefID, m_Para[i].Operand.UId);
							m_Para[i].Operand = null;
							m_Para[i].ActualTokens = null;
						}
						SetActPara(i + 1, new AwlReference(operandXRefLocation.UId, operand));
						m_Para[i].OperandProperty = TokenProperty.CONST;
					}
				}
			}
		}

		/// <summary>
		/// Loads a syntax check through the library element's DLC service ID and returns null when
		/// there is no interface, the ID is empty, the service is not a factory, or the factory
		/// creates no check. Init runs before the parameter lists are read, and both lists then get
		/// actual UIds and RefIds filled in.
		/// </summary>
		private ILibElementSpecificSyntaxCheck GetLibSpecificCheck(out ILibElementSpecificSyntaxCheckData[] paramToBeChecked, out ILibElementSpecificSyntaxCheckData[] paramOfInterest)
		{
			paramOfInterest = null;
			paramToBeChecked = null;
			if (GenericInterface == null)
			{
				return null;
			}
			string dlcServiceId = ((IInstructionInternal)GenericInterface).LibraryElementServices.GetDlcServiceId();
			if (!string.IsNullOrEmpty(dlcServiceId))
			{
				object dlcService = ((IBaseIdentManagerInternal)IdentManager).WorkingContext.DlcManager.Load(dlcServiceId, false);
				if (dlcService is ILibElementSpecificSyntaxCheckFactory libElementSpecificSyntaxCheckFactory && libElementSpecificSyntaxCheckFactory.CreateSyntaxCheck(GenericInterface) is ILibElementSpecificSyntaxCheck libElementSpecificSyntaxCheck)
				{
					libElementSpecificSyntaxCheck.Init((IIdentManagerExternal)IdentManager, ErrorObject.FeedbackContext);
					paramToBeChecked = libElementSpecificSyntaxCheck.GetParametersToBeChecked();
					paramOfInterest = libElementSpecificSyntaxCheck.GetParametersOfInterest();
					FillLibSpecificParamArrays(ref paramToBeChecked);
					FillLibSpecificParamArrays(ref paramOfInterest);
					return libElementSpecificSyntaxCheck;
				}
			}
			return null;
		}

		private void FillLibSpecificParamArrays(ref ILibElementSpecificSyntaxCheckData[] paramArray)
		{
			for (int i = 0; i < paramArray.Length; i++)
			{
				// Formal number 0 stands for the instance DB, with RefId -1 when there is no IDB.
				if (paramArray[i].FormalParamNum == 0)
				{
					paramArray[i].ActualParamUID = IDB_UId;
					paramArray[i].ActualParamRefID = ((IDB != null) ? IDB.RefId : (-1));
					continue;
				}
				int actParaNum = GetActParaNum(paramArray[i]);
				// When GetActParaNum returns -1 the entry is left untouched; otherwise a missing
				// operand is marked with -1 in both fields.
				if (actParaNum != -1)
				{
					IReference operand = m_Para[actParaNum].Operand;
					paramArray[i].ActualParamUID = ((operand != null) ? operand.UId : (-1));
					paramArray[i].ActualParamRefID = ((operand != null && operand.Operand != null) ? operand.Operand.RefId : (-1));
				}
			}
		}

		private void AddComment(Siemens.Welrator.PlcLanguages.BlockLogic.TokenList tokenList, int paraNum)
		{
			// Only a nonzero paraNum no greater than both ParaNum and Para.Length is used, and
			// only when the current token is a comment. The comment item then replaces that token
			// in the list and records its position.
			if (paraNum != 0 && paraNum <= ParaNum && paraNum <= Para.Length && tokenList.Current.IsComment())
			{
				Siemens.Welrator.PlcLanguages.BlockLogic.CommentItem commentItem = Siemens.Welrator.PlcLanguages.BlockLogic.STXSyntaxCheck.HandleComment(tokenList.Current, tokenList.CurrentIndex);
				commentItem.CommentPosition = tokenList.CurrentIndex;
				tokenList.Current = commentItem;
				SetActParaComment(paraNum, commentItem);
			}
		}

		private static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType GetSplType(int number, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, string name)
		{
			// The number is passed to the compatibility wrapper factory as an unsigned value.
			return Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(type, (uint)number, name);
		}
	}
}
