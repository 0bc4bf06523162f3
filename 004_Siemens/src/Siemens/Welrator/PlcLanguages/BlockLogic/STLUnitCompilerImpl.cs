/*
 * Adapts a compile unit that holds statement-list code to the unit compiler interfaces. Attach
 * accepts only units in the "Plain" context whose language resolves to AWL, and hands the unit to
 * Init. After that, the properties and operations all work through the statement list compiler
 * that CompileUnit.GetAwlCompiler returns. Compile loads statements from the unit's XML when none
 * are loaded, prepares generic calls, and then either emits MC7 or builds plus sequences. The
 * update methods rewrite references in the unit's XML and decide which call updates a call
 * statement needs, CheckIFR validates incoming XML, and Prolog/Epilog build entry and exit
 * statement sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.STL;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.UnitCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Analysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plus.Fluent;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.CallUpdate;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.StatementTextEditor;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using NotifyFlag = Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Compiler for blocks with MC7+ assembler statements.
	/// </summary>
	internal sealed class STLUnitCompilerImpl : BaseUnitCompiler, IUnitCompiler, IUnitCompilerClassic, IUnitCompilerPlusExtension
	{
		#region Fields
		/// <summary>
		/// Set only by a successful Attach, and then always to AWL. Until then
		/// IUnitCompiler.Language reports the enum's default value.
		/// </summary>
		private ProgrammingLanguage m_Language;
		/// <summary>
		/// Read only to get the current mnemonic, which selects the schema set in CheckIFR and is
		/// passed to the syntax recheck in UpdateForEdit.
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;
		/// <summary>
		/// Raised by InternalValidationErrorHandler. CheckIFR clears it before reading and tests it
		/// after every Read, so only errors from the XML being checked make it fail.
		/// </summary>
		private bool m_ValidationError;
		/// <summary>
		/// Stays empty until Attach succeeds. Because Attach accepts only the "Plain" context, that
		/// is the only value it can take afterwards.
		/// </summary>
		private string m_Context = string.Empty;
		#endregion

		#region Constructors
		//-------------------------------------------------------------------------
		public STLUnitCompilerImpl(IWorkingContext workingContext)
		{
			// The compile unit is not set here. Attach is the only place in this class that passes
			// a unit to Init, so it must run before members that dereference CompileUnit.
			m_WorkingContext = workingContext;
		}
		#endregion

		#region Public properties
		//=========================================================================
		public byte[] Compilation
		{
			//-------------------------------------------------------------------------
			get
			{
				// Returns null when there is no compile unit or no statement list compiler.
				// Otherwise it returns the MC7 bytes of the compiler, which the classic branch of
				// Compile clears and regenerates.
				return CompileUnit?.GetAwlCompiler()?.MC7;
			}
		}

		//-------------------------------------------------------------------------
		string IUnitCompiler.Context
		{
			get
			{
				return m_Context;
			}
		}

		//-------------------------------------------------------------------------
		ProgrammingLanguage IUnitCompiler.Language
		{
			get
			{
				return m_Language;
			}
		}

		/// <summary>
		///Return a Compile Unit in text format. 
		///This is a string which might be deliver the data for a partner program, such as a ST file.
		/// </summary>
		//-------------------------------------------------------------------------
		public string SyntacticalText
		{
			get
			{
				// Unlike Compilation, this dereferences CompileUnit directly, so Attach must have
				// run first.
				var statementListCompiler = CompileUnit.GetAwlCompiler();
				if (statementListCompiler == null)
					return null;

				// Clearing forces SetXml to rebuild the statements from the unit's XML, so the
				// text reflects the current XML rather than statements loaded earlier.
				statementListCompiler.ClearStatements();
				// The five-flag SetXml overload exists only on the internal interface. This direct
				// cast throws InvalidCastException if the compiler does not implement it.
				var intStatementListCompiler = (IBaseStatementListCompilerInternal)statementListCompiler;
				var makeLocationPermanent = true;
				intStatementListCompiler.SetXml(false, false, false, makeLocationPermanent, true);


				//do not change the values

				if (!makeLocationPermanent)
				{
					// reupdate the corss ref locations in the compile unit
					var newXmlString = (intStatementListCompiler as IBaseStatementListCompiler).GetXml();
					(CompileUnit as ICompileUnitInternal).SetXmlString(newXmlString, true);
				}

				// Header lines come first. For example, a unit titled "Init" starts with "NETWORK"
				// followed by "TITLE = Init".
				var codeSB = new StringBuilder();
				codeSB.AppendLine("NETWORK");
				codeSB.AppendLine("TITLE = " + CompileUnit.Title);

				var comment = CompileUnit.Comment;
				// A null or empty comment adds no lines.
				if (!String.IsNullOrEmpty(comment))
				{
					var nl = new NewLine();
					// Each line of a multi-line comment becomes its own "//" line, so a two-line
					// comment produces two prefixed lines between the title and the code.
					var comments = nl.Split(comment);

					foreach (var cmnt in comments)
					{
						codeSB.AppendLine("//" + cmnt);
					}
				}

				// A blank line is inserted only when the first statement is an IAwlStatement whose
				// operation is LEND. With no statements, or with a first statement of another
				// kind, the code follows the header directly.
				if (statementListCompiler.HasStatements && statementListCompiler.StatementArray.FirstOrDefault() is IAwlStatement)
				{
					var element = statementListCompiler.StatementArray.FirstOrDefault() as IAwlStatement;
					if (element.Operation == AwlOperator.LEND)
						codeSB.AppendLine();
				}

				// The statement text comes from the statements just rebuilt from XML. No trailing
				// newline is added here.
				codeSB.Append(statementListCompiler.SyntacticalText);

				// Clearing again leaves no statements loaded. A later Compile therefore takes its
				// HasStatements == false path and reloads from XML.
				statementListCompiler.ClearStatements();
				return codeSB.ToString();
			}
		}


		//-------------------------------------------------------------------------
		public string SyntacticalTextAbsolute
		{
			get
			{
				// Unlike SyntacticalText, this reuses statements that are already loaded and never
				// clears them.
				var statementListCompiler = CompileUnit.GetAwlCompiler();
				if (statementListCompiler == null)
					return null;

				if (!statementListCompiler.HasStatements)
				{
					// Statements are loaded from CompileUnit.Xml only when none exist. If that
					// load fails, the property returns null rather than partial text.
					if (!statementListCompiler.SetXml(CompileUnit.Xml))
						return null;
				}

				return statementListCompiler.SyntacticalTextAbsolute;
			}
		}

		#endregion

		#region Public operations
		//=========================================================================
		/// <summary>
		/// Prepares a CompileUnit for compiling
		/// </summary>
		//-------------------------------------------------------------------------
		bool IUnitCompiler.Attach(ICompileUnit compileUnit)
		{
			// A null unit throws. Every other rejection returns false, leaving m_Language and
			// m_Context as they were.
			if (compileUnit == null)
				throw new ArgumentNullException("compileUnit");

			// Units in any other programming context are rejected outright.
			if (compileUnit.ProgrammingContext == "Plain")
			{
				var language = compileUnit.ProgrammingLanguage;

				// A unit that reports a language other than AWL can still be accepted if the
				// language service maps it to AWL. If no such service is registered, Attach
				// returns false.
				if (language != ProgrammingLanguage.AWL)
				{
					var plmService = compileUnit.GetLanguageService<IProgrammingLanguageService>();

					if (plmService == null)
						return false;

					language = plmService.GetCompileUnitBasedOnLanguage(compileUnit);
				}

				if (language == ProgrammingLanguage.AWL)
				{
					m_Language = language;
					m_Context = compileUnit.ProgrammingContext;
					// Init passes the unit to the base compiler; from here on CompileUnit is
					// available to the other members.
					Init(compileUnit);
					return true;
				}
			}

			return false;
		}


		//-------------------------------------------------------------------------
		public bool Compile()
		{
			// A locked unit is left untouched and reported as not compiled.
			if (IsCompileUnitLocked())
				return false;

			var statementListCompiler = CompileUnit.GetAwlCompiler();
			if (statementListCompiler == null)
				return false;

			IDebugUnitInformationCreator debugUnitInformationCreator;

			// prepare statement list ( e.g. load from xml if not happened, create missing statements, sort it by UID (only for Classic)  )
			if (!statementListCompiler.HasStatements)
			{
				// Statements are loaded from XML only when none are loaded yet. Statements that
				// are already present are compiled as they are.
				var prepareResult = (statementListCompiler as IBaseStatementListCompilerInternal).SetXml(false, false, true, false, true);

				// This runs before the failure check. XML from any statements that were produced
				// is therefore written back to the unit even when loading reported failure.
				if (statementListCompiler.HasStatements)
					(statementListCompiler as IAwlStatementCompilerInternal).GetXmlToCompileUnit(false);

				if (!prepareResult)
				{
					// Clearing after a failed load makes the next Compile start again from the
					// unit's XML.
					statementListCompiler.ClearStatements();
					return false;
				}
			}

			// The cross-reference consistency check runs only when the helper's switch is on. A
			// null or unsuccessful result logs a message against the parent block's feedback
			// context and stops compilation before any code is generated.
			if (FLDUnitCompilerImplHelper.CheckForIIdentXRefLocationsConsistence)
			{
				var xRefCheckResult = STLXRefCheck.Check(statementListCompiler as IBaseStatementListCompilerInternal, new BaseXRefCheckConfiguration(false)
				{
					CheckLocationDetails = false,
					CheckUIdRange = true,
					LogFeedbackMessageInDebugMode = true,
					NotifyTypeFlag = XRefCheckBase.GetNotifyTypeFlag(NotifyFlag.NotifyTypeMessage.NotifyType),
				});

				if (xRefCheckResult == null || !xRefCheckResult.Success)
				{
					//write message
					FLDUnitCompilerImplHelper.LogInconsistentXRefErrorMessage(CompileUnit, ((IBlockBase)CompileUnit.Parent).FeedbackContext,
						default(DisplayStrategy),
						true);
					return false;
				}

			}

			// validate and prepare call statements
			foreach (var statement in statementListCompiler.StatementArray)
			{
				// Only AWL statements whose call info carries a generic interface are prepared;
				// all other statements pass through unchanged.
				var iplusStatement = statement as IAwlStatement;

				if (iplusStatement?.CallInfo?.GenericInterface != null)
				{
					var iecPLCallInfo = iplusStatement.CallInfo as STL.STLCallInfo.ICallInfoInternal;
					// Falls back to a fixed compiler name when the call info names no template
					// compiler.
					var typeOfCompiler = string.IsNullOrEmpty(iecPLCallInfo.TemplateCompiler) ? "Siemens.Simatic.IECPL" : iecPLCallInfo.TemplateCompiler;

					// Perform one specific valid implementation for the operand.
					if (iplusStatement.CallInfo.GenericInterface.GetXRefLocationFromIdent(CompileUnit.RefID, iecPLCallInfo.UId).HasValue)
					{
						iplusStatement.CallInfo.GenericInterface.SetImplementationDetailsForLocation(CompileUnit.RefID, iecPLCallInfo.UId,
							typeOfCompiler);
					}

					iecPLCallInfo.CheckAndSetTemplateValuesAndImplementationForTheOperand();
				}
			}

			// The register/memory indirect access check applies only to classic PLCs and runs
			// before PreCompile.
			if (CompileUnit.Parent.PLC.IsClassicPLC)
				BlockChecker.PerformRegisterOrMemoryIndirectAccessForClassic(CompileUnit.Parent, statementListCompiler);

			// PreCompile yields the debug information creator. The compiler gets it before
			// generating code, and PostCompile receives the same instance.
			this.PreCompile(out debugUnitInformationCreator);
			(statementListCompiler as BaseStatementListCompiler).DebugUnitInformationCreator = debugUnitInformationCreator;

			// The compiler settings for the parent block and language choose the path. The classic
			// target clears the previous MC7 and then compiles, so Compilation reflects this run.
			// The plus target builds plus sequences. Any other target fails without calling
			// PostCompile.
			switch (CompilerSettingsFLD.GetTargetType(CompileUnit.Parent, CompileUnit.ProgrammingLanguage))
			{
				case TargetType.S7Classic:
					statementListCompiler.ClearMC7();
					if (!statementListCompiler.Compile())
						return false;
					break;

				case TargetType.S7_1200_Plus:
					if (!statementListCompiler.CreatePlusSequences())
						return false;
					break;

				default:
					return false;
			}

			// PostCompile is reached only after the selected path succeeded.
			PostCompile(debugUnitInformationCreator);
			return true;
		}


		//-------------------------------------------------------------------------
		public bool ConvertTo(ProgrammingLanguage language)
		{
			// No conversion is supported: every target language yields false and the unit is left
			// unchanged.
			return false;
		}

		/// <summary>
		/// Updates the CompileUnit according to the changes in the merged Idents
		/// Called by AWL/BRIVOBEX SSE to reevaluate the syntax because of an update user
		/// defined identifiers in the cross reference manager.
		/// </summary>
		//-------------------------------------------------------------------------
		public bool UpdateForEdit(OperandUpdateInfo[] changedIdents, UpdateForEditToken updateForEditToken)
		{
			// A locked unit is rejected. An empty unit returns false without any XML being
			// touched.
			if (IsCompileUnitLocked(CompileUnit))
				return false;

			bool hasChanged = false;

			if (!CompileUnit.IsEmpty)
			{
				// Merged identifiers are applied to the XML first, and hasChanged starts from that
				// result. Without the syntax check service this is the only change counted.
				UpdateCompileUnitXmlToMergedIdents(changedIdents, out hasChanged);

				var stxChk = CompileUnit.GetLanguageService<ISTXSyntaxCheck>();
				if (stxChk != null)
				{
					// The identification carries the parent object's core id and the unit itself
					// as data tag for the recheck.
					var identification = new Identification();
					identification.ContextIdentifier = ((IBusinessLogicObject)CompileUnit.Parent).CoreObject.Id;
					identification.DataTag = CompileUnit;

					var xmlString = CompileUnit.Xml;

					var xmlDocumentIsInitialized = false;

					// The flag is set when the XML has no Statements element or the first one has
					// no children, that is, when the unit contains no statements in its XML.
					var statementsNodes = CompileUnit.XmlDocument.GetElementsByTagName("Statements");

					if (statementsNodes.Count == 0 || statementsNodes[0].HasChildNodes == false)
						xmlDocumentIsInitialized = true;

					string xmlOut;
					LanguageEventArgs[] args;

					// The recheck runs on the XML as updated by the merged identifiers, using the
					// current mnemonic.
					stxChk.ReCheckStatement(identification, null, xmlString, GetCurrentMnemonic(), out xmlOut, out args);

					// For a unit without statements, an empty recheck result keeps the XML as it
					// is. In every other case, output that differs from the input replaces the
					// unit's XML and marks it changed.
					if (xmlDocumentIsInitialized && string.IsNullOrEmpty(xmlOut))
						return hasChanged;


					if (xmlString != xmlOut)
					{
						CompileUnit.Xml = xmlOut;
						hasChanged = true;
					}
				}
			}

			return hasChanged;
		}


		//-------------------------------------------------------------------------
		public bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls)
		{
			// The null check comes before the lock check, so null input throws even on a locked
			// unit.
			if (updateInfos == null)
				throw new ArgumentNullException("updateInfos");

			if (IsCompileUnitLocked())
				return false;

			var statementListCompiler = CompileUnit.GetAwlCompiler() as IBaseStatementListCompilerInternal;
			if (statementListCompiler != null)
			{
				// The logger's feedback context is pointed at the parent block for the duration of
				// the update. The finally block restores it even if UpdateMake throws.
				var prevFeedbackContext = statementListCompiler.ErrorLogger.FeedbackContext;
				try
				{
					// change feedback context, that the compiler outputs are on correct block
					statementListCompiler.ErrorLogger.FeedbackContext = ((IBlockBase)CompileUnit.Parent).FeedbackContext;

					// This conversion will be cancelled as soon as any error occurs.
					var success = statementListCompiler.UpdateMake(updateInfos, updateCalls);
					// A failed update clears the statements, so the next use reloads them from the
					// unchanged XML.
					if (!success)
						statementListCompiler.ClearStatements();

					return success;
				}
				finally
				{
					statementListCompiler.ErrorLogger.FeedbackContext = prevFeedbackContext;
				}
			}

			// Without a statement list compiler that implements the internal interface, nothing is
			// updated.
			return false;
		}

		/// <summary>
		/// Update all calls. CallUpdateType combination can be used.
		/// </summary>
		public bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified)
		{

			// The flags are processed in a fixed order: RefId, Update (rejected), IecStarUpdate,
			// then OperationRefId. The null check throws before modified is assigned.
			if (updateAllCallsStructure == null)
				throw new ArgumentNullException("updateAllCallsStructure");

			modified = false;
			var res = true;

			if (IsCompileUnitLocked())
				return false;

			// An empty unit counts as successfully updated, with modified left false.
			if (CompileUnit.IsEmpty)
				return true;


			if ((callUpdateType & CallUpdateType.RefId) == CallUpdateType.RefId)
			{
				var statementListCompiler = CompileUnit.GetAwlCompiler() as IBaseStatementListCompilerInternal;

				if (statementListCompiler != null)
				{
					// On failure the result becomes false, but the remaining flags are still
					// processed. On success, modified is set.
					if (!statementListCompiler.UpdateAllCalls())
						res = false;
					else
						modified = true;
				}
			}


			// Update is not accepted here. Any RefId update requested together with it has already
			// run when this throws; for example, RefId|Update applies the RefId update and then
			// throws.
			if ((callUpdateType & CallUpdateType.Update) == CallUpdateType.Update)
				throw new ArgumentException("invalid argument value", "callUpdateType");


			if ((callUpdateType & CallUpdateType.IecStarUpdate) == CallUpdateType.IecStarUpdate)
			{
				// This direct cast throws if the compiler lacks the internal interface, whereas
				// the RefId branch uses as and skips.
				var statementListCompiler = (IBaseStatementListCompilerInternal)CompileUnit.GetAwlCompiler();

				if (statementListCompiler != null)
				{
					// Statements are reloaded from the unit's XML before being scanned. This
					// branch only records entries in updateAllCallsStructure and never sets
					// modified.
					statementListCompiler.SetXml(false, false, true, true, true);

					if (statementListCompiler.StatementCount > 0)
					{
						foreach (var statement in statementListCompiler.StatementArray)
						{

							// Instruction as first operand, Variable as second operand --> Instance
							if (statement.CallInfo != null && statement.Operands.Length >= 2 &&
								statement.Operands[0] != null && statement.Operands[0].Operand is IInstruction &&
								statement.Operands[1] != null && statement.Operands[1].Operand != null)
							{
								// Check if the proccessed call is a multi instance/instance call
								var iecStarInstanceUpdaterForFldForStl = GetNewIECStarInstanceUpdater();
								if (iecStarInstanceUpdaterForFldForStl.IsInstructionToUpdateTheInstanceType(statement))
								{
									var instructionIdent = statement.Operands[0].Operand;
									var instanceIdent = statement.Operands[1].Operand;
									updateAllCallsStructure.AddInstanceToUpdateInfo(instanceIdent.RefId, instructionIdent.RefId, CompileUnit.RefID,
										statement.CallInfo.UId);
								}

							}
							else if (statement.Operands.Length >= 2 && statement.Operands[0] != null && statement.Operands[0].Operand is IInterfaceAccess &&
									 statement.Operands[1] == null)
							{

								// Check if the proccessed call is a multi instance call
								var iecStarInstanceUpdaterForFldForStl = GetNewIECStarInstanceUpdater();
								if (iecStarInstanceUpdaterForFldForStl.IsInstructionToUpdateTheInstanceType(statement))
								{
									var stlInstanceAccess = statement.Operands[0].Operand;
									// The cast throws if the interface access operand is not an
									// ISimaticStorage. A member without a type name yields null,
									// and the statement is skipped.
									var instanceTypeName = GetInstanceTypeName((ISimaticStorage)statement.Operands[0].Operand);

									if (!string.IsNullOrWhiteSpace(instanceTypeName))
									{
										var updateInfoElement = iecStarInstanceUpdaterForFldForStl.GetUpdateInfoElementForMultInstTypeName(instanceTypeName);
										// No update element for this type name skips only this
										// statement; the scan goes on.
										if (updateInfoElement == null)
											continue;
										var plcLibrary = CompileUnit.Parent.PLC.PlcLibrary;
										// It (CopyToPlc) copies the plc instruction in to the current plc, if its not already in and if its available in the global plc library.
										var plcLibInstruction = plcLibrary.CopyToPlc(new PlcLibElementTypeId((Guid)updateInfoElement.Guid), null) as VelvoTroLibInstruction;
										if (plcLibInstruction != null)
										{
											var instance = ((IIdentFactory)IdentManager.IdentFactory).CreateInstruction(null, plcLibInstruction);
											var uId = statement.Operands[0].UId;
											var refId = CompileUnit.RefID;

											// The new instruction's usage at this unit and operand
											// UId gets a fixed compiler selector and template
											// values derived from the update element. The pair is
											// then recorded under the access ident's RefId.
											var instructionUsage = instance.GetInstructionUsageForLocation(refId, uId);
											instructionUsage.PrivateCompilerSelector.SetPrivateCompilerSelector("Siemens.Simatic.IECPL");
											instructionUsage.TemplateValueHandler.SetTemplateValues(GetTemplateValues(updateInfoElement));

											updateAllCallsStructure.AddInstanceToUpdateInfo(stlInstanceAccess.RefId, instance.RefId, refId,
												uId);
										}
									}
								}
							}
						}
					}
				}
			}


			if ((callUpdateType & CallUpdateType.OperationRefId) == CallUpdateType.OperationRefId)
			{
				// Each old-to-new RefId pair becomes one Edit update with default change types;
				// for example, the pair 10→20 yields one OperandUpdateInfo from 10 to 20.
				if (updateAllCallsStructure.OldRefIdNewRefId != null && updateAllCallsStructure.OldRefIdNewRefId.Count > 0)
				{
					var updateList = new List<OperandUpdateInfo>(updateAllCallsStructure.OldRefIdNewRefId.Count);
					foreach (var refIdExist in updateAllCallsStructure.OldRefIdNewRefId)
						updateList.Add(new OperandUpdateInfo(SyntaxCheckReason.Edit, refIdExist.Key, refIdExist.Value, default(IdentChangeTypes), default(ExtendedIdentChangeTypes)));

					var xmlDoc = CompileUnit.XmlDocument;
					// The XML document is assigned back, and modified set, only when UpdateXml
					// reports a change.
					if (UpdateXml(xmlDoc, updateList))
					{
						CompileUnit.XmlDocument = xmlDoc;
						modified = true;
					}
				}
			}
			// Only a failed RefId update makes the result false.
			return res;
		}

		//-------------------------------------------------------------------------
		private static List<TemplateValue> GetTemplateValues(IUpdateInfoElement updateInfoElement)
		{
			// Names and types are paired by index and stop at the shorter list; for example, three
			// parameter names and two types yield two S7PARA entries. Parameter entries come
			// first, then operation entries typed Auto. A group is skipped when either of its
			// lists is null.
			var templateValues = new List<TemplateValue>();

			if (updateInfoElement.ParamNameP != null && updateInfoElement.ParamTypeP != null)
			{
				for (int i = 0; i < updateInfoElement.ParamNameP.Count && i < updateInfoElement.ParamTypeP.Count; i++)
				{
					templateValues.Add(new TemplateValue(TemplateType.S7PARA, updateInfoElement.ParamNameP[i], updateInfoElement.ParamTypeP[i].ToString()));
				}
			}

			if (updateInfoElement.OperationNameP != null && updateInfoElement.OperationTypeP != null)
			{
				for (int i = 0; i < updateInfoElement.OperationNameP.Count && i < updateInfoElement.OperationTypeP.Count; i++)
				{
					templateValues.Add(new TemplateValue(TemplateType.Auto, updateInfoElement.OperationNameP[i], updateInfoElement.OperationTypeP[i]));
				}
			}

			return templateValues;
		}

		/// <summary>
		/// Lock and compiler checks are done here. The compiler may rewrite xml in place through
		/// the ref parameter.
		/// </summary>
		private bool UpdateCall(int uid, ref string xml, bool keepOldAndForce,
			IUIdProvider uIDProvider)
		{
			if (IsCompileUnitLocked())
				return false;

			var statementListCompiler = CompileUnit.GetAwlCompiler() as IBaseStatementListCompilerInternal;

			if (statementListCompiler != null)
				return statementListCompiler.UpdateCall(uid, ref xml, keepOldAndForce, uIDProvider);
			return false;
		}

		/// <summary>
		/// The public overload handles the flags in a fixed order. Empty xml returns true before
		/// any flag is checked, even for flags that would otherwise throw.
		/// </summary>
		public bool UpdateCall(CallUpdateType pCallUpdateType, int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider = null)
		{
			var result = true;

			if (string.IsNullOrEmpty(xml))
				return true;

			// A failed RefId update sets the result to false, but the Update flag is still
			// processed.
			if (((pCallUpdateType & CallUpdateType.RefId) == CallUpdateType.RefId) && UpdateCall(uid, ref xml, keepOldAndForce, uIDProvider) == false)
				result = false;

			if ((pCallUpdateType & CallUpdateType.Update) == CallUpdateType.Update)
			{
				IIdent instructionIdent;
				IIdent instanceIdent;
				IIdent blockInterfaceInfo;

				// The call data is read from the unit's stored XML, not from the xml argument. A
				// missing or ambiguous CallInfo for uid returns false.
				if (!GetInstanceDataFromXml(uid, CompileUnit.Xml, out instructionIdent, out instanceIdent, out blockInterfaceInfo))
				{
					return false;
				}

				var iecStarInstanceUpdaterForFldForStl = GetNewIECStarInstanceUpdater();

				CrossRefLocation? fakeLocation = null;
				// if multi instance access, search the instance  of the calling FB or FC and exchange the multi instance access ident with the FB or FC ident instead of the multi instance access ident
				if (instructionIdent is IInterfaceAccess)
				{
					var instanceTypeName = GetInstanceTypeName(instructionIdent as IInterfaceAccess);

					if (!string.IsNullOrWhiteSpace(instanceTypeName))
					{
						var testElement = iecStarInstanceUpdaterForFldForStl.GetUpdateInfoElementForMultInstTypeName(instanceTypeName);
						if (testElement != null)
						{

							instanceIdent = instructionIdent;
							var plcLibrary = CompileUnit.Parent.PLC.PlcLibrary;
							// It (CopyToPlc) copies the plc instruction in to the current plc, if its not already in and if its available in the global plc library.
							var plcLibInstruction = plcLibrary.CopyToPlc(new PlcLibElementTypeId((Guid)testElement.Guid), null) as VelvoTroLibInstruction;
							if (plcLibInstruction == null)
								return false;

							instructionIdent = ((IIdentFactory)IdentManager.IdentFactory).CreateInstruction(null, plcLibInstruction);
							var instructionUsage = ((IInstruction)instructionIdent).GetInstructionUsageForLocation(CompileUnit.RefID, uid);
							// Template values are applied only when a usage exists for this unit
							// and uid.
							instructionUsage?.TemplateValueHandler.SetTemplateValues(GetTemplateValues(testElement));
						}
					}
				}

				// Both idents are needed for the data block checks that follow.
				if (instructionIdent == null || instanceIdent == null)
				{
					return false;
				}


				// The instruction check and the FB/interface check below run independently, and
				// either one can trigger the instance DB update.
				if ((instructionIdent as IInstruction).DataBlockNeedsUpdate(instanceIdent as IDBBlock))
				{
					// for compatibility: call DB update
					InstanceDBUtil.UpdateDatablock(instanceIdent as IDBBlock); // update instance DB
				}

				if ((instructionIdent as IFBBlock).DataBlockNeedsUpdate(blockInterfaceInfo as IBlockInterfaceInfo, instanceIdent as IDBBlock))
				{
					// for compatibility: call DB update
					InstanceDBUtil.UpdateDatablock(instanceIdent as IDBBlock); // update instance DB
				}

				// for extern instance blocks - update data type of instance datablock
				if (iecStarInstanceUpdaterForFldForStl.IsInstructionToUpdateTheInstanceType(instanceIdent as IOperand, instructionIdent as IInstruction, CompileUnit.RefID, uid))
				{
					var instanceToUpdateInfoClass = new InstanceToUpdateInfoClass
					{
						InstructionIdentRefId = instructionIdent.RefId,
						InstanceIdentRefId = instanceIdent.RefId,
						NetId = CompileUnit.RefID,
						UId = uid
					};

					if (!iecStarInstanceUpdaterForFldForStl.UpdateInstanceFromInstanceUpdateInfo(instanceToUpdateInfoClass))
					{
						result = false;
					}

					if (fakeLocation != null)
					{
						instructionIdent.DeleteLocation(fakeLocation.Value.NetId, fakeLocation.Value.UId);
					}
				}
			}

			// OperationRefId and IecStarUpdate are rejected only after the RefId and Update work
			// has already been done. For example, RefId|IecStarUpdate updates the call and then
			// throws.
			if ((pCallUpdateType & CallUpdateType.OperationRefId) == CallUpdateType.OperationRefId)
			{
				throw new ArgumentException(string.Format("Invalid parameter value {0}. The value can not contain '{1}'.", pCallUpdateType, CallUpdateType.OperationRefId), "pCallUpdateType");
			}
			if ((pCallUpdateType & CallUpdateType.IecStarUpdate) == CallUpdateType.IecStarUpdate)
			{
				throw new ArgumentException(string.Format("Invalid parameter value {0}. The value can not contain '{1}'.", pCallUpdateType, CallUpdateType.IecStarUpdate), "pCallUpdateType");
			}

			return result;
		}

		//-------------------------------------------------------------------------
		public CallUpdateType GetCallUpdateType(int uid)
		{
			// Builds a combination of RefId and Update flags. The result is None when the call
			// data cannot be read, for example with empty XML or no unique CallInfo for uid, or
			// when no instruction ident was found.
			var callUpdateType = CallUpdateType.None;

			IIdent instructionIdent;
			IIdent instanceIdent;
			IIdent blockInterfaceInfo;
			if (!GetInstanceDataFromXml(uid, CompileUnit.Xml, out instructionIdent, out instanceIdent, out blockInterfaceInfo))
				return callUpdateType;

			if (instructionIdent != null)
			{
				// For block interface calls, a valid template is required: the template operand
				// must exist, share the block type, and not be in the InvalidTemplate state.
				if (instructionIdent is IBlockInterfaceInfo || blockInterfaceInfo is IBlockInterfaceInfo)
				{
					var blockInterfaceInfoInternal = instructionIdent as IBlockInterfaceInfoInternal ?? blockInterfaceInfo as IBlockInterfaceInfoInternal;

					var hasValidTemplate = false;
					var templateObject = IdentManager.Get(blockInterfaceInfoInternal.TypeOperandRefId) as ITypeOperand;
					if (templateObject != null)
					{
						// could also be a adapter call or strong typed access - a strong typed access don't need a call update
						if (blockInterfaceInfoInternal.BlockType == templateObject.BlockType &&
							(((IIdent)templateObject).IdentState & IdentStates.InvalidTemplate) == 0)
						{
							hasValidTemplate = true;
						}
					}

					if (hasValidTemplate)
					{
						var identState = blockInterfaceInfoInternal.IdentState;

						// Any of RefChanged, SymbolChanged or FixReorder requests a RefId update.
						if ((identState & (IdentStates.RefChanged | IdentStates.SymbolChanged | IdentStates.FixReorder)) != 0)
						{
							callUpdateType = callUpdateType | CallUpdateType.RefId;
						}

						// The data block check runs only when no RefId update was requested. For
						// example, a changed symbol together with an outdated DB yields RefId
						// alone.
						if (((int)callUpdateType & ((int)CallUpdateType.RefId)) == 0)
						{
							// if no update is necessary for the following data blocks
							if ((instructionIdent as IFBBlock).DataBlockNeedsUpdate(blockInterfaceInfo as IBlockInterfaceInfo, instanceIdent as IDBBlock))
							{
								// it is a TechMigration topic, not a simple update ref-id problem. This TechMigration is manualy(user initiated) triggert if the user starts local/global refactoring
								// it will be automatically executed as well if a <block-DB> instance call has to be upgraded to a <multi-instance call>
								callUpdateType = callUpdateType | CallUpdateType.Update;
							}
						}
					}
				}


				// For instructions, a RefId update and an Update can both be requested, since each
				// of the three checks adds its own flag.
				if (instructionIdent is IInstruction)
				{
					if (IdentRequiresCallUpdate.InstructionIdentNeedsUpdate((IInstruction)instructionIdent))
					{
						// if references inside the instruction changed - do ref-id update
						callUpdateType = callUpdateType | CallUpdateType.RefId;
					}


					var iecStarInstanceUpdaterForFldForStl = GetNewIECStarInstanceUpdater();
					if (iecStarInstanceUpdaterForFldForStl.IsInstructionToUpdateTheInstanceType(instanceIdent as IOperand, (IInstruction)instructionIdent, CompileUnit.RefID, uid))
					{
						callUpdateType = callUpdateType | CallUpdateType.Update;
					}

					if ((instructionIdent as IInstruction).DataBlockNeedsUpdate(instanceIdent as IDBBlock))
					{
						// for compatibility: call DB update
						callUpdateType = callUpdateType | CallUpdateType.Update;
					}

				} // if (instructionIdent is IInstruction)


				// A multi-instance access requests Update when an update element exists for its
				// member type name, which matches the replacement UpdateCall performs.
				if (instructionIdent is IInterfaceAccess)
				{
					var iecStarInstanceUpdaterForFldForStl = GetNewIECStarInstanceUpdater();
					var instanceTypeName = GetInstanceTypeName(instructionIdent as IInterfaceAccess);

					if (!string.IsNullOrWhiteSpace(instanceTypeName))
					{
						var testElement = iecStarInstanceUpdaterForFldForStl.GetUpdateInfoElementForMultInstTypeName(instanceTypeName);
						if (testElement != null)
						{
							callUpdateType = callUpdateType | CallUpdateType.Update;
						}
					}
				}
			}

			return callUpdateType;
		}

		//-------------------------------------------------------------------------
		private IIECStarInstanceUpdaterForFLDForSTL GetNewIECStarInstanceUpdater()
		{
			// A fresh updater bound to the parent block is created for every call; none is cached.
			return new UpdateDataTypesForIECStarInstructions(CompileUnit.Parent);
		}

		//-------------------------------------------------------------------------
		public override bool SetIFR(string netXml, string debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
		{
			var result = true;

			if (!String.IsNullOrWhiteSpace(netXml))
			{
				// The RefId-change rule applies only to protected units with non-blank XML. A
				// merged list containing RefId changes then makes the result false.
				if (!((ICompileUnitInternal)CompileUnit).IsUnprotected)
				{
					if (MergedIdentListContainsRefIdChanges(mergedIdents))
					{
						result = false;
					}
				}
			}

			// The base SetIFR always runs, even after the check above failed. The result is false
			// if either part fails.
			if (!base.SetIFR(netXml, debugInfoXml, mergedIdents))
				result = false;

			return result;
		}

		//-------------------------------------------------------------------------
		protected override bool CheckIFR(ref string ifrXml)
		{
			var result = true;

			// Null or empty XML passes without validation.
			if (String.IsNullOrEmpty(ifrXml))
				return true;

			m_ValidationError = false;
			// The schema set depends on the current mnemonic. m_ValidationError is cleared just
			// before, so earlier runs cannot affect this check.
			var validationReader = GetValidationReader(GetAwlIFRSchema(GetCurrentMnemonic()), ifrXml);
			// These track the enclosing non-empty CallInfo. The CallInfo end element resets both.
			IBlockInterfaceInfo curInterface = null;
			IInstruction curInstruction = null;


			while (validationReader.Read())
			{
				validationReader.MoveToContent();

				// m_ValidationError is reset at the start of each check, so only errors of the
				// current XML make this call return false.
				if (m_ValidationError)
				{
					return false;
				}

				if (validationReader.NodeType == XmlNodeType.EndElement)
				{
					if (validationReader.Name == "CallInfo")
					{
						curInterface = null;
						curInstruction = null;
					}
				}
				else
				{
					if (validationReader["TokenProperty"] != null)
					{
						// The value must parse as an int naming a defined TokenProperty.
						// Non-numeric text makes int.Parse throw FormatException instead of
						// returning false.
						if (!Enum.IsDefined(typeof(TokenProperty), int.Parse(validationReader["TokenProperty"])))
							return false;
					}

					if (validationReader["NumBLs"] != null)
					{
						// Negative counts are rejected; zero is accepted.
						if (int.Parse(validationReader["NumBLs"]) < 0)
							return false;
					}

					if (validationReader["NumCRs"] != null)
					{
						if (int.Parse(validationReader["NumCRs"]) < 0)
							return false;
					}


					// Inside a call to a block interface, only the listed element names may
					// appear; for example, a Label there fails the check. Calls to instructions
					// are not restricted this way.
					if (curInterface != null)
					{
						if ((validationReader.Name != "LC")
							&& (validationReader.Name != "BC")
							&& (validationReader.Name != "OpdAccess")
							&& (validationReader.Name != "UserToken")
							&& (validationReader.Name != "Token")
							&& (validationReader.Name != "ParaExpression")
							&& (validationReader.Name != "IdentInformation"))
						{
							return false;
						}
					}


					// Element names work as an allow list: any name not listed below fails the
					// check.
					switch (validationReader.Name)
					{
						case "Label":
						case "BC":
						case "LC":
						case "IdentInformation":
						case "Statements":
						case "TemplateParameter":
							break;

						case "Statement":
							if (validationReader["UId"] == null)
								return false;
							break;

						case "Token":
							// A Token needs at least one of Op, Kw or DispName.
							if ((validationReader["Op"] == null) &&
								(validationReader["Kw"] == null) &&
								(validationReader["DispName"] == null))
								return false;
							break;

						case "UserToken":
							if (validationReader["DispName"] == null)
								return false;

							if (validationReader["Type"] == null)
								return false;
							break;

						// FPNum is 1-based and converted to a 0-based index; for example, FPNum 3
						// checks parameter index 2. A ParaExpression outside a recognized CallInfo
						// fails.
						case "ParaExpression":
							if (validationReader["FPNum"] == null)
								return false;

							if (curInstruction != null)
							{
								if (!CheckCallParaNum(curInstruction, (int.Parse(validationReader["FPNum"]) - 1)))
									return false;
							}
							else if (curInterface != null)
							{
								if (!CheckCallParaNum(curInterface, (int.Parse(validationReader["FPNum"]) - 1)))
									return false;
							}
							else
							{
								return false;
							}
							break;

						case "OpdAccess":
						case "CallInfo":
							// all nodes with opdAccess tags described in the IFR belong the call
							if (validationReader["UId"] == null)
								return false;
							if (validationReader["RefId"] == null)
								return false;
							int refId = int.Parse(validationReader["RefId"]);
							// RefId 0 marks a non-native call, which needs a display name. Any
							// other RefId must match the UId/RefId pair of an existing ident.
							if (refId == 0) // Non-native call
							{
								if (String.IsNullOrEmpty(validationReader["DispName"]))
									return false;
							}
							else
							{
								if (!CheckUIdRefIdOfIdent(refId, int.Parse(validationReader["UId"])))
									return false;
							}

							// Only a non-empty CallInfo sets the call context, because only that
							// form has children to check. An ident that is neither interface nor
							// instruction leaves both null, so any ParaExpression inside it fails.
							if (validationReader.Name == "CallInfo" && !validationReader.IsEmptyElement)
							{
								if (refId == 0) // Non-native call
								{
									curInstruction = ((IBaseIdentFactory)IdentManager.IdentFactory).CreateTempBuiltInInstruction(validationReader["DispName"]);
								}
								else
								{
									var opObj = IdentManager.Get(refId);
									if (opObj is IBlockInterfaceInfo)
										curInterface = opObj as IBlockInterfaceInfo;
									else if (opObj is IInstruction)
										curInstruction = opObj as IInstruction;
								}
							}

							break;

						default:
							return false;
					}
				}
			}

			return result;

		}

		//-------------------------------------------------------------------------
		protected override void InternalValidationErrorHandler(object sender, ValidationEventArgs args)
		{
			// Every validation event sets the flag, because the severity in args is not checked.
			m_ValidationError = true;
		}

		//-------------------------------------------------------------------------
		private bool GetInstanceDataFromXml(int uid, string xml, out IIdent instructionIdent, out IIdent instanceIdent, out IIdent blockInterfaceInfo)
		{
			// The out values are cleared first, so every false return leaves them null.
			instructionIdent = null;
			instanceIdent = null;
			blockInterfaceInfo = null;

			if (string.IsNullOrEmpty(xml))
			{
				return false;
			}

			var xmlDocument = new SecureXmlDocument();

			xmlDocument.LoadXml(xml);


			var callInfoNodes = new System.Collections.Generic.List<XmlNode>();
			// Every element with a UId of this value is collected, and only CallInfo elements are
			// kept. Exactly one is required; none or duplicates return false.
			var uidNodes = xmlDocument.SelectNodes("//*[@UId='" + uid.ToString() + "']");

			foreach (XmlNode node in uidNodes)
			{
				if (node.Name == "CallInfo")
					callInfoNodes.Add(node);
			}

			if (callInfoNodes.Count != 1)
				return false;

			var callInfoNode = callInfoNodes[0];

			// get the referenced block ident
			int refId = -1;
			IIdent referencedIdent = null;

			// The CallInfo's RefId names the referenced ident, which is returned as
			// blockInterfaceInfo.
			if (callInfoNode.Attributes["RefId"] != null && !int.TryParse(callInfoNode.Attributes["RefId"].Value, out refId))
				refId = -1;
			else
				referencedIdent = CompileUnit.Parent.IdentManager.Get(refId);


			// get the referenced instance ident or MI ident
			IIdent[] instances = new IIdent[2];
			// Operands come from the first two OpdAccess children of the enclosing Statement: the
			// first becomes the instruction and the second the instance. A RefId that cannot be
			// parsed is looked up as -1, and a missing RefId leaves its slot null.
			if (callInfoNode.ParentNode != null && callInfoNode.ParentNode.Name == "Statement")
			{
				var statementNode = callInfoNode.ParentNode;

				var opdAccessNodeList = new System.Collections.Generic.List<XmlNode>(2);

				foreach (XmlNode node in statementNode.SelectNodes("OpdAccess"))
				{
					if (node.Name == "OpdAccess")
						opdAccessNodeList.Add(node);
				}

				for (var j = 0; j < 2 && j < opdAccessNodeList.Count; j++)
				{
					var opdAccessNode = opdAccessNodeList[j];
					var refIdAttribute = opdAccessNode.Attributes["RefId"];
					if (refIdAttribute != null)
					{
						int refIdVal = 0;
						if (!int.TryParse(refIdAttribute.Value, out refIdVal))
							refIdVal = -1;

						instances[j] = CompileUnit.Parent.IdentManager.Get(refIdVal);
					}
				}
			}

			instructionIdent = null;
			instanceIdent = null;

			if (instances[0] != null)
			{
				instructionIdent = instances[0];
			}

			if (instances[1] != null)
			{
				instanceIdent = instances[1];
			}

			if (referencedIdent != null)
			{
				blockInterfaceInfo = referencedIdent;
			}

			// if operand one is multi instance access, set operand one to operand two, because in fld the specific access symbols are place-holders, so the real symbols must be found outside
			if (instructionIdent is IMultInstAccess && referencedIdent is IInstruction)
			{
				instructionIdent = referencedIdent;
			}

			// True means only that a unique CallInfo was found; any of the idents may still be
			// null, so callers check them.
			return true;
		}

		//-------------------------------------------------------------------------
		private static string GetInstanceTypeName(ISimaticStorage simaticStorageIdent)
		{
			string typeName = null;
			// Null is returned when the ident or its member is null.
			IMember member = simaticStorageIdent?.GetMember();
			if (member != null)
			{
				typeName = simaticStorageIdent.GetMember().TypeName;
			}
			return typeName;
		}

		//-------------------------------------------------------------------------
		private static XmlReader[] GetAwlIFRSchema(Mnemonic mnemonic)
		{
			// The schema readers are added in a fixed order: common types, mnemonic-specific
			// types, the shared schema, and the mnemonic-specific main schema. German selects one
			// pair, and every other mnemonic selects the international pair.
			var schemaReaders = new System.Collections.Generic.List<XmlReader>();

			var assembly = BlockLogicResource.Assembly;
			schemaReaders.Add(new XmlTextReader(assembly.GetManifestResourceStream("Siemens.Simatic.PlcLanguages.BlockLogic._Resource.AwlTypes.xsd")));

			string SchemeName = "";
			if (mnemonic == Mnemonic.German)
			{
				schemaReaders.Add(new XmlTextReader(assembly.GetManifestResourceStream("Siemens.Simatic.PlcLanguages.BlockLogic._Resource.AwlTypesGerman.xsd")));
				SchemeName = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.AWL_GERMAN.xsd";
			}
			else
			{
				schemaReaders.Add(new XmlTextReader(assembly.GetManifestResourceStream("Siemens.Simatic.PlcLanguages.BlockLogic._Resource.AwlTypesInternational.xsd")));
				SchemeName = "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.AWL_INTERNATIONAL.xsd";
			}

			schemaReaders.Add(new XmlTextReader(assembly.GetManifestResourceStream("Siemens.Simatic.PlcLanguages.BlockLogic._Resource.AWLSCL.xsd")));
			schemaReaders.Add(new XmlTextReader(assembly.GetManifestResourceStream(SchemeName)));

			return schemaReaders.ToArray();
		}

		//-------------------------------------------------------------------------
		private Mnemonic GetCurrentMnemonic()
		{
			// Resolved on every call from the working context, so a changed mnemonic setting takes
			// effect on the next check.
			return IEPCLExtensions.GetCurrentMnemonic(m_WorkingContext);
		}

		#endregion Public Operation

		#region Private operations
		List<IBaseStatement> IUnitCompilerPlusExtension.Prolog()
		{
			// The prologue is built into a list before ResetLStackToInit runs. Temporary locals
			// that NewTempLocal creates while building the prologue therefore exist before that
			// reset.
			var prologue = this.InitSTLBlocks().ToList();
			((ILStackHandling)IdentManager).ResetLStackToInit();
			return prologue;
		}

		/// <summary>
		/// Chooses the entry sequence from block class and globality. For example, a non-global OB
		/// gets GetEntrySequenceStatements(false, false, true, 3, true, 0): block pointer 0
		/// cleared, slot bits reset, slots 3 and 2 set, and Gns1 set.
		/// </summary>
		IEnumerable<IBaseStatement> InitSTLBlocks()
		{
			var parent = CompileUnit.Parent;
			var isGlobal = (parent as ICodeBlockInternal).IsGlobal;
			var isAwl = isGlobal && parent.Language == ProgrammingLanguage.AWL;
			var blockClass = parent.Blocktype;

			if (blockClass == BlockClass.OB || blockClass == BlockClass.CBLOCK)
			{
				// For global AWL, both bases are global and the -1 arguments disable the block
				// pointer and slot loops. The result is three statements: OR32L for slot 0, OR32L
				// for slot 1, and BorAccu2 on slot bit 4.
				return isAwl ? GetEntrySequenceStatements(true, true, false, -1, false, -1) :
					GetEntrySequenceStatements(false, false, true, 3, true, 0);
			}
			else if (blockClass.IsFunction())
			{
				return isAwl ? GetEntrySequenceStatements(true, true, false, -1, false, -1) :
					GetEntrySequenceStatements(false, false, false, 3, true, 1);
			}
			else if (blockClass == BlockClass.FB || (parent is IPlusCodeBlock && parent.Language == ProgrammingLanguage.AWL && !isGlobal))
			{
				return GetEntrySequenceStatements(false, false, false, 3, true, 1);
			}
			else if (parent is IPlusCodeBlock && isGlobal)
			{
				// Other global plus blocks get a fixed three-statement sequence.
				return new IPlusStatement[]
				{
					PlusOp(PlusOperator.BorAccu2)._Global.SlotBit(4).Statement,
					PlusOp(PlusOperator.BorAccu1)._Global.SlotBit(8).Statement,
					PlusOp(PlusOperator.CLR).Statement
				};
			}
			else
			{
				// Any remaining block kind gets no prologue.
				return Enumerable.Empty<IPlusStatement>();
			}
		}

		/// <summary>
		/// Generates the entry-sequence
		/// </summary>
		/// <param name="Ar1Global">if <see langword="true"/>, bases Ar1 on global symbol 0 instead of a constant.</param>
		/// <param name="Ar2Global">if <see langword="true"/>, bases Ar2 on global symbold 1 instead of a constant.</param>
		/// <param name="SetGns1">if <see langword="true"/>, Gns1 will also be set.</param>
		/// <param name="GlobalSlotStart">
		/// specifies the number of global slots starting from 
		/// slot 2 onwards to the highest slot number to be initialized.
		/// </param>
		/// <param name="ClearAll">
		/// if <see langword="true"/>, additional global slot bits will be reset.
		/// </param>
		/// <param name="BLockPointerEnd">
		/// specifies at which block pointer to go.
		/// </param>
		/// <returns>
		/// A list of mnemonics including the reversal statements in correct order.
		/// </returns>
		IEnumerable<IPlusStatement> GetEntrySequenceStatements(
			bool Ar1Global, bool Ar2Global, bool SetGns1, int GlobalSlotStart, bool ClearAll, int BLockPointerEnd)
		{
			// Statements are appended in the reverse of their execution order and reversed once at
			// the end. For (false, false, false, 3, true, 1), twelve statements are appended;
			// after reversal, the OR32L for slot 0 runs first and the PAB for block pointer 1 runs
			// last.
			var statements = new List<IPlusStatement>();

			// Counts down from BLockPointerEnd to 0, so a value of -1 adds no PAB statements.
			for (var blockPointer = BLockPointerEnd; blockPointer >= 0; blockPointer--)// clear bp regs
			{
				statements.Add(PlusOp(PlusOperator.PAB)._Block.Pointer(blockPointer).Statement);
			}

			if (ClearAll)
			{
				statements.Add(PlusOp(PlusOperator.CLR).Statement);
				statements.Add(PlusOp(PlusOperator.BorAccu1)._Global.SlotBit(8).Statement);
				statements.Add(PlusOp(PlusOperator.BorAccu2)._Global.SlotBit(7).Statement);
				statements.Add(PlusOp(PlusOperator.BorAccu2)._Global.SlotBit(6).Statement);
				statements.Add(PlusOp(PlusOperator.BorAccu2)._Global.SlotBit(5).Statement);
			}

			statements.Add(PlusOp(PlusOperator.BorAccu2)._Global.SlotBit(4).Statement);

			// Counts down from GlobalSlotStart to 2; any start below 2 adds nothing.
			for (var globalSlot = GlobalSlotStart; globalSlot >= 2; globalSlot--)
			{
				statements.Add(((TypeOperand)PlusOp(PlusOperator.TransSrt32))._(TypeClass.POINTER)._Global.Slot32(globalSlot)._Const.DWord(0).Statement);
			}

			if (SetGns1)
			{
				var block = CompileUnit.Parent;
				var classicAreaSize = 0;
				var DBLGInfo = block.BlockInterface.BlockMemoryLayout;
				// A memory layout without a block gives a classic area size of 0, which takes the
				// simple PAB branch.
				if (DBLGInfo.Block != null) classicAreaSize = DBLGInfo.Block.ClassicAreaSize;

				if (classicAreaSize > 0)
				{
					// The five statements are created in one order but appended in another: OR32L,
					// AREAR1, area crossing, transfer, then the block pointer load. After the
					// final reverse, the block pointer load runs first and OR32L last, ending the
					// lifetime of the temporary pointer.
					var l1Slot32 = NewTempLocal(ParameterArea.Undefined, TypeClass.POINTER);
					var blockPointer2 = PlusOp(PlusOperator.LoadBlockPointer)._(l1Slot32, 0)._Block.Pointer(2).Statement;
					var l142 = ((TypeOperand)PlusOp(PlusOperator.TransSrt32))._(TypeClass.POINTER)._Local.Slot32<INativeIdent>(out var pointerAddress, 0)._(l1Slot32, 0).Statement;
					var oR32L = PlusOp(PlusOperator.OR32L)._Local.Slot8(1)._Local.Slot32(1)._((IIdent)pointerAddress, 0).SetEndLifeTimeOf(new IIdent[] { pointerAddress });
					statements.Add(oR32L);

					var pTR = PlusOp(PlusOperator.AreaCrossing)._Local.Slot16<INativeIdent>(out var l1Slot16, 0)._Block.Pointer(2).Statement;
					// The lifetime of the 16-bit local ends at this AREAR1 statement, after the
					// area crossing has filled it.
					var opns1 = PlusOp(PlusOperator.AREAR1)._Block.Pointer(1)._((IIdent)l1Slot16, 0)._Const.Byte(0x84)._Const.DWord(0).SetEndLifeTimeOf(new IIdent[] { l1Slot16 });
					statements.Add(opns1);
					statements.Add(pTR);
					statements.Add(l142);
					statements.Add(blockPointer2);
				}
				else
				{
					statements.Add(PlusOp(PlusOperator.PAB)._Block.Pointer(1).Statement);
				}
			}
			else
			{
				// Without Gns1, slot 1 is based either on global slot 1 or on a constant zero
				// word, depending on Ar2Global.
				var opns = Ar2Global ? PlusOp(PlusOperator.OR32L)._Local.Slot8(1)._Local.Slot32(1)._Global.Slot32(1).Statement :
					PlusOp(PlusOperator.OR32L)._Local.Slot8(1)._Local.Slot32(1)._Const.Word(0).Statement;

				statements.Add(opns);
			}

			var myOPNAR1 = Ar1Global ? PlusOp(PlusOperator.OR32L)._Local.Slot8(0)._Local.Slot32(0)._Global.Slot32(0).Statement :
				PlusOp(PlusOperator.OR32L)._Local.Slot8(0)._Local.Slot32(0)._Const.Word(0).Statement;

			// Appended last, so after Reverse the slot 0 statement is the first to execute.
			statements.Add(myOPNAR1);
			statements.Reverse();
			return statements;
		}

		IIdent NewTempLocal(ParameterArea area, TypeClass mc7plusType)
		{
			// The L-stack access gets the software type and bit size derived from the type class,
			// at offset 0, in the storage that the parameter area maps to.
			return ((IBaseIdentFactoryInternal)IdentManager.IdentFactory).CreateLStackAccess(
				mc7plusType.ToOperandSoftwareType(false), mc7plusType.TypeToBitsize(), 0, area.ToLocalStackStorage());
		}

		IEnumerable<IPlusStatement> GetExitSequenceStatements()
		{
			// Uses the same slot numbers, 0 then 1, as the OR32L pair in the entry sequence. The
			// iterator is lazy, and Epilog materializes it with ToList.
			yield return PlusOp(PlusOperator.OPN)._Global.Slot32(0)._Local.Slot8(0)._Local.Slot32(0).Statement;
			yield return PlusOp(PlusOperator.OPN)._Global.Slot32(1)._Local.Slot8(1)._Local.Slot32(1).Statement;
		}

		RelFlagTypeOperand PlusOp(PlusOperator operation)
		{
			// Every builder starts from the parent block's ident factory, so statements use that
			// block's identifiers.
			return operation._(this.CompileUnit.Parent.IdentManager.IdentFactory, 0);
		}
		#endregion Private operations

		#region Private Types
		/// <summary>
		/// The exit sequence is produced only for global AWL blocks that are OBs, CBLOCKs,
		/// functions or global plus code blocks. FBs and non-global AWL plus blocks get an empty
		/// list.
		/// </summary>
		List<IBaseStatement> IUnitCompilerPlusExtension.Epilog(bool isLastlyExecuted)
		{
			var block = this.CompileUnit.Parent;
			var blockClass = block.Blocktype;
			var isSubroutine = (blockClass == BlockClass.OB || blockClass == BlockClass.CBLOCK);
			var isFunction = blockClass.IsFunction();
			var isGlobal = (block as ICodeBlockInternal).IsGlobal;
			var isGlobalAwl = isGlobal && block.Language == ProgrammingLanguage.AWL;

			var epilog = default(List<IBaseStatement>);
			if (isSubroutine || isFunction)
			{
				if (isGlobalAwl)
					epilog = this.GetExitSequenceStatements().Cast<IBaseStatement>().ToList();
			}
			else if (blockClass == BlockClass.FB)
			{
				// do nothing
			}
			else if (block is IPlusCodeBlock && block.Language == ProgrammingLanguage.AWL && !isGlobal)
			{
				// do nothing
			}
			else if (block is IPlusCodeBlock && (block as ICodeBlockInternal).IsGlobal)
			{
				if (isGlobalAwl)
					epilog = this.GetExitSequenceStatements().Cast<IBaseStatement>().ToList();
			}

			// Cases without an exit sequence leave epilog null, so callers always receive a list,
			// possibly empty.
			return epilog ?? new List<IBaseStatement>();
		}
		#endregion

	}
}
