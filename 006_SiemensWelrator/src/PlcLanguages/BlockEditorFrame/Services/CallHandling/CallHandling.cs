/*
 * Sets up the instance behind a block call or an instruction call in a code block. It shows the
 * call dialog so the user can pick a single instance (a data block), a multi instance or a
 * parameter instance. Then it creates or reuses that instance and registers an ident for it at the
 * call location. The Show methods return the chosen mode, names, namespace and block number, and
 * the Process methods pass them on to ProcessDBInstance or ProcessMultiInstance, which return null
 * on success and a logged message cell on failure. Polymorphic calls first resolve a callee block
 * or a library type from template parameter values through TryGetCalleeOrType. An optional
 * extension loaded in the constructor gets a session during the dialog and is unloaded on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Services.CallHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallUpdate;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	/// <summary>
	/// Keeps no per-call state beyond the services fetched in the constructor, and every call works
	/// on the code block passed there.
	/// </summary>
	internal class CallHandling : ICallHandling, ITemplateParameterHelper, IDisposable
	{
		/// <summary>
		/// Result of comparing an existing instance ident with the callee or type just resolved.
		/// Ignore means there is no usable existing instance, SameType means it can stay, and
		/// DifferentType means ProcessPolymorphicInfo deletes it before building a new one.
		/// </summary>
		private enum InstanceHandling
		{
			Ignore,
			SameType,
			DifferentType
		}

		/// <summary>
		/// Records the ident merges reported by the ident manager between Subscribe and
		/// Unsubscribe. A caller can then follow a ref id that a merge deleted to the ref id that
		/// replaced it.
		/// </summary>
		private class IdentMergeHelper
		{
			private readonly INotificationServiceIdent m_NotificationServiceIdent;

			/// <summary>
			/// Stays null until Subscribe runs. HandleNotifications drops changes while it is null,
			/// and MergedIdents returns null if Subscribe was never called.
			/// </summary>
			private List<MergedIdents> m_MergedIdents;

			/// <summary>
			/// Cookie of the current subscription, used both to unsubscribe and to ask each change
			/// set for the merges that belong to this subscription.
			/// </summary>
			private IIdentManagerCookie m_NotificationId;

			public IList<MergedIdents> MergedIdents => m_MergedIdents;

			public IdentMergeHelper(INotificationServiceIdent notificationServiceIdent)
			{
				m_NotificationServiceIdent = notificationServiceIdent;
			}

			public void Subscribe()
			{
				// Drops any earlier subscription first, so a second Subscribe leaves a single
				// subscription and starts a fresh, empty list.
				Unsubscribe();
				m_NotificationId = m_NotificationServiceIdent.SubscribeForIdentsOfParent(NotificationType.Changed, IdentChangeTypes.All, HandleNotifications);
				m_MergedIdents = new List<MergedIdents>();
			}

			public void Unsubscribe()
			{
				if (m_NotificationId != null)
				{
					m_NotificationServiceIdent.UnsubscribeNotification(m_NotificationId);
				}
			}

			private void HandleNotifications(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
			{
				if (m_MergedIdents == null)
				{
					return;
				}
				// Only merges tied to this subscription's cookie are taken, appended in the order
				// the notifications arrive.
				foreach (MergedIdents mergedIdent in identChanges.GetMergedIdents(m_NotificationId))
				{
					m_MergedIdents.Add(mergedIdent);
				}
			}
		}

		/// <summary>
		/// Settings keys read in ProcessMultiInstance to set the HMI flags of a newly added
		/// instance member.
		/// </summary>
		private const string s_SetHMIAccessible = "Simatic/Lang/Interface/SetHMIAccessible";

		private const string s_SetHMIWritable = "Simatic/Lang/Interface/SetHMIWritable";

		/// <summary>
		/// Optional extension found at construction. It is null when no loaded DLC implements the
		/// interface, and each use checks for null first.
		/// </summary>
		private readonly ICallHandlingExtension m_Extension;

		/// <summary>
		/// The parser utilities service cast to operand support. ProcessMultiInstance uses it to
		/// parse the instance name into an ident at the call location.
		/// </summary>
		private readonly IOperandSupport m_OperandSupport;

		/// <summary>
		/// Resolves an instance name to a member of this block's interface for
		/// ProcessMultiInstance.
		/// </summary>
		private readonly MemberLocator m_MemberLocator;

		private readonly IInstructionImplementationProvider m_InstructionImplementationProvider;

		private readonly ITemplateParameterHelper m_TemplateParameterHelper;

		private readonly IInstructionTypeHelper m_InstructionTypeHelper;

		private readonly IWorkingContext m_WorkingContext;

		private readonly IFeedbackContext m_FeedbackContext;

		private readonly ICodeBlock m_CodeBlock;

		private readonly ICallBlockDialogCreator m_CallBlockDialogCreator;

		/// <summary>
		/// Looked up from the working context on each access rather than cached.
		/// </summary>
		private Siemens.Automation.CommonServices.SettingsService.ISettingsService SettingsService => m_WorkingContext.GetCommonService<Siemens.Automation.CommonServices.SettingsService.ISettingsService>();

		public CallHandling(IWorkingContext workingContext, IFeedbackContext feedbackContext, ICodeBlock codeBlock, ICallBlockDialogCreator callBlockDialogCreator)
		{
			// Every dependency is required. The helpers built below are created once per code
			// block and reused by all calls.
			m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
			m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException("feedbackContext");
			m_CodeBlock = codeBlock ?? throw new ArgumentNullException("codeBlock");
			m_CallBlockDialogCreator = callBlockDialogCreator ?? throw new ArgumentNullException("callBlockDialogCreator");
			// The extension is loaded here and handed back to the DLC manager in Dispose.
			m_Extension = LoadExtension(m_WorkingContext.DlcManager);
			m_OperandSupport = (IOperandSupport)m_WorkingContext.GetCommonService<IParserUtilities>();
			m_MemberLocator = new MemberLocator(((ITargetInfoProvider)m_CodeBlock).ControllerTarget, m_CodeBlock);
			m_InstructionImplementationProvider = new InstructionImplementationProvider(m_CodeBlock, null);
			m_InstructionTypeHelper = InstructionTypeHelper.Create();
			// Built on the same instruction type helper that TryGetCalleeOrType uses, so both
			// agree on which instructions carry template parameters.
			m_TemplateParameterHelper = TemplateParameterHelper.Create(m_InstructionTypeHelper);
		}

		private static ICallHandlingExtension LoadExtension(IDlcManager dlcManager)
		{
			DlcLoadFilter dlcLoadFilter = new DlcLoadFilter();
			// Asks the DLC manager only for DLCs that expose the extension interface. The first
			// one that actually implements it is kept, or null when none does.
			dlcLoadFilter.InterfaceIds = new string[1] { typeof(ICallHandlingExtension).FullName };
			IDlc[] source = dlcManager.Load(dlcLoadFilter);
			return source.OfType<ICallHandlingExtension>().FirstOrDefault();
		}

		private ICallHandlingExtensionSession CreateExtensionSession(ICoreObject caller, ICoreObject callee)
		{
			// Returns null both when no extension is loaded and when the extension declines this
			// caller and callee pair. The dialog factory then receives that null.
			if (m_Extension == null)
			{
				return null;
			}
			if (m_Extension.IsAvailable(caller, callee))
			{
				return m_Extension.CreateSession(caller, callee);
			}
			return null;
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Only the disposing path acts: it gives the extension back to the DLC manager that
			// loaded it.
			if (disposing && m_Extension != null)
			{
				m_WorkingContext.DlcManager.Unload(m_Extension);
			}
		}

		public bool CanShowJanyDialogforPolymorphicBox(int genericTypeRefId, TemplateParameterNamesAndValues templateParameterNamesAndValues)
		{
			// Answers whether the template parameter values resolve to a callee block or a data
			// type name. ShowJanyForPolymorphicInfo applies the same test before it opens the
			// dialog.
			IInstruction instruction = (IInstruction)m_CodeBlock.IdentManager.Get(genericTypeRefId);
			return CanGetCalleeOrType(instruction, templateParameterNamesAndValues);
		}

		public IUpdateCallDialog CreateUpdateCallDialog(ICompileUnit compileUnit)
		{
			// Returns a proxy that opens the update call dialog through the frame application's
			// view manager.
			Siemens.Automation.FrameApplication.IViewManager viewManager = m_WorkingContext.DlcManager.LoadByDlcId<Siemens.Automation.FrameApplication.IViewManager>(DlcIds.Platform.FrameApplication.ViewManager, ThrowOnError.User);
			return new UpdateCallDialogProxy(viewManager);
		}

		public IMessageCell ProcessJanyInfo(IIdentification network, int uID, int calleeRefID, string instanceName, string namespaceName, InstanceModeType instanceMode, bool autoBlockNumber, int blockNumber, bool canCreateIdents, ref int instanceRefID, object sessionData)
		{
			// Dispatches on the mode chosen in the dialog. Single instances take the data block
			// path, and multi and parameter instances take the interface member path.
			switch (instanceMode)
			{
			case InstanceModeType.SingleInstance:
			{
				IMessageCell messageCell = ProcessJanyInfoDB(network, uID, calleeRefID, instanceName, namespaceName, autoBlockNumber, blockNumber, canCreateIdents, ref instanceRefID);
				// The extension processes its session data only after the data block path
				// succeeds, which is signalled by a null message cell.
				if (messageCell == null && m_Extension != null)
				{
					m_Extension.Process(sessionData);
				}
				return messageCell;
			}
			case InstanceModeType.MultiInstance:
			case InstanceModeType.ParameterInstance:
				// Multi and parameter instances are addressed with a '#' prefix, and names with
				// special characters are quoted before the prefix is added. For example, Motor_1
				// becomes #Motor_1, while a name already starting with '#' is left as it is.
				if (!instanceName.StartsWith("#"))
				{
					if (StringUtils.HasSpecialCharacter(instanceName))
					{
						instanceName = StringUtils.QuoteString(instanceName);
					}
					instanceName = "#" + instanceName;
				}
				return ProcessJanyInfoMulti(network, uID, calleeRefID, instanceName, instanceMode, canCreateIdents, ref instanceRefID);
			default:
				// Any other mode value is rejected with an ArgumentException.
				throw new ArgumentException("Value is not supported.", "instanceMode");
			}
		}

		/// <summary>
		/// Builds or replaces the instance for a polymorphic instruction call. It resolves the
		/// callee or library type and, on a type switch, compares the existing instance and deletes
		/// it if it no longer fits. It then brings the needed library element into the project and
		/// hands over to ProcessDBInstance or ProcessMultiInstance.
		/// </summary>
		public IMessageCell ProcessPolymorphicInfo(IIdentification network, int genericTypeRefId, TemplateParameterNamesAndValues templateParameterNamesAndValues, string instanceName, string namespaceName, InstanceModeType instanceMode, int blockNumber, int uId, bool canCreateIdents, ref int instanceRefId, bool triggeredByTypeSwitch)
		{
			// IsLocal selects the multi or parameter instance path; otherwise the instance is a
			// data block.
			bool isLocalInstance = instanceMode.IsLocal();
			IIdentManager identManager = (IIdentManager)m_CodeBlock.IdentManager;
			IBlockService blockService = m_WorkingContext.GetCommonService<IBlockService>();
			VELVOTROLibraryService pLCLibraryService = m_WorkingContext.GetCommonService<VELVOTROLibraryService>();
			IParserUtilities parserUtilities = m_WorkingContext.GetCommonService<IParserUtilities>();
			IInstruction instruction = identManager.Get(genericTypeRefId) as IInstruction;
			// A ref id that is unknown or is not an instruction ends quietly, with no message.
			if (instruction == null)
			{
				return null;
			}
			IDBBlock iDBBlock = null;
			IInterfaceAccess interfaceAccess = null;
			Section section = Section.Local;
			CrossRefAccessKind accessKind = CrossRefAccessKind.Undefined;
			// Chooses the interface section and cross reference kinds for local instances.
			// Parameter instances go to InOut and are read, written and called; multi instances go
			// to Static with a definition and a read. Single instances keep the defaults, which
			// the data block path does not use.
			switch (instanceMode)
			{
			case InstanceModeType.ParameterInstance:
				section = Section.InOut;
				accessKind = CrossRefAccessKind.ReferenceForWrite | CrossRefAccessKind.ReferenceForRead | CrossRefAccessKind.Call;
				break;
			case InstanceModeType.MultiInstance:
				section = Section.Static;
				accessKind = CrossRefAccessKind.Definition | CrossRefAccessKind.ReferenceForRead;
				break;
			case InstanceModeType.SingleInstance:
				break;
			}
			ParameterArea? parameterArea = null;
			string comment = null;
			NameObjectCollection nameObjectCollection = new NameObjectCollection();
			// The boolean result is not checked here; callee, type and dataTypeName are used as
			// they come. The local flag is passed as forMultiInstance, so template instructions
			// get their synthesized type name only for local instances.
			TryGetCalleeOrType(instruction, isLocalInstance, templateParameterNamesAndValues, out var callee, out var type, out var dataTypeName);
			// A non-zero ref id names the instance already tied to this call. The ident is read
			// both ways because it may be a data block or an interface access.
			if (instanceRefId != 0)
			{
				iDBBlock = identManager.Get(instanceRefId) as IDBBlock;
				interfaceAccess = identManager.Get(instanceRefId) as IInterfaceAccess;
				BlockClass blocktype = m_CodeBlock.Blocktype;
				// An interface access counts as an existing instance only when this block is a
				// function block or a compatible function block.
				if (interfaceAccess != null && blocktype != BlockClass.FunctionBlock && blocktype != BlockClass.CompatibleFunctionBlock)
				{
					interfaceAccess = null;
				}
			}
			// On a type switch, the existing instance is compared with the new callee or type. If
			// it has the same type and already shows the corrected name, nothing is done. If the
			// type differs, it is deleted so that a new instance can take its place.
			if (triggeredByTypeSwitch)
			{
				// Corrects the typed name the same way the dialog does, under the current
				// mnemonic. The block number it reports is discarded.
				instanceName = CallBlockDialog.GetCorrectInstanceName(parserUtilities, instanceName, parserUtilities.CurrentMnemonic, out var _);
				InstanceHandling instanceHandling;
				if (isLocalInstance)
				{
					if (interfaceAccess == null)
					{
						// With no existing local instance, a type switch has nothing to replace,
						// so the method stops here.
						return null;
					}
					instanceHandling = CheckExistingIdentForMulti(instanceRefId, callee, type, identManager);
					if (instanceHandling == InstanceHandling.SameType && interfaceAccess.Display() == instanceName)
					{
						return null;
					}
					if (instanceHandling == InstanceHandling.DifferentType)
					{
						// Before the old member is deleted, its remanence, comment and section are
						// saved. The new member reuses them, and the saved section overrides the
						// one chosen from the mode.
						IAccessLookupResult accessLookupResult = null;
						AccessPath accessPathFromAccessObjects = GetAccessPathFromAccessObjects(interfaceAccess.AccessObjects);
						accessLookupResult = ((IIECPLObject)m_CodeBlock).BlockInterface.Lookup(accessPathFromAccessObjects);
						if (accessLookupResult != null && accessLookupResult.Member is IMember member)
						{
							parameterArea = member.Remanence;
							comment = member.Comment;
							section = member.Section;
							member.Delete();
						}
					}
				}
				else
				{
					if (iDBBlock == null)
					{
						return null;
					}
					instanceHandling = CheckExistingIdentForDB(instanceRefId, callee, type, identManager);
					if (instanceHandling == InstanceHandling.SameType && iDBBlock.Display() == instanceName)
					{
						return null;
					}
					if (instanceHandling == InstanceHandling.DifferentType)
					{
						// The old data block's AutoNumber value is carried into the initial values
						// of the new block. When no block number was given (-1), the new block
						// takes the old number. Only then is the old block deleted.
						ICoreObject block = ((ITypeOperand)iDBBlock).GetBlock();
						IBlock block2 = (IBlock)IecplUtilities.GetBusinessLogicBlock(block);
						nameObjectCollection["AutoNumber"] = ((IIECPLObject)block2).AutoNumber;
						if (-1 == blockNumber)
						{
							blockNumber = iDBBlock.Number;
						}
						if (block != null)
						{
							block.Delete();
						}
					}
				}
			}
			ICoreObject coreObject = ((ITargetInfoProvider)m_CodeBlock).ControllerTarget;
			// A unique data block name is requested only on the data block path, and only when the
			// block service offers the internal interface.
			IBlockServiceInternal blockServiceInternal = (!isLocalInstance) ? (blockService as IBlockServiceInternal) : null;
			string unqualifiedInstanceName = null;
			if (blockServiceInternal != null)
			{
				// A given namespace is combined with the instance name through NamespaceUtilities
				// before the uniqueness check.
				string fullyQualifiedName = (string.IsNullOrEmpty(namespaceName) ? instanceName : NamespaceUtilities.GetFullyQualifiedName(instanceName, namespaceName));
				unqualifiedInstanceName = blockServiceInternal.GetUniqueName(((IBusinessLogicObject)m_CodeBlock).CoreObject, fullyQualifiedName, BlockClass.DataBlock, true);
			}
			// A library type is looked up by its version id; otherwise the callee is passed
			// through the library part call. The objects these library service calls return
			// replace type and callee for the rest of the method, and both target this block's
			// controller.
			if (type != null)
			{
				ICoreTypeObjectAttributes attributeSet = type.GetAttributeSet<ICoreTypeObjectAttributes>();
				type = pLCLibraryService.FindAndCopyLibraryType("VGUID:" + attributeSet.VersionId, coreObject, LibraryElementNamespace.Project, false);
			}
			else if (callee != null)
			{
				callee = pLCLibraryService.CopyLibraryPartProject(callee, instruction, coreObject, false);
			}
			// The name obtained above is released once the library step is done. The instance
			// created later uses instanceName, not this name.
			if (blockServiceInternal != null && unqualifiedInstanceName != null)
			{
				blockServiceInternal.ReleaseUniqueName(((IBusinessLogicObject)m_CodeBlock).CoreObject, unqualifiedInstanceName, BlockClass.DataBlock);
			}
			if (!isLocalInstance)
			{
				return ProcessDBInstance(triggeredByTypeSwitch, instanceName, namespaceName, blockNumber, nameObjectCollection, uId, network, callee, type, identManager, blockService, canCreateIdents, ref instanceRefId);
			}
			return ProcessMultiInstance(triggeredByTypeSwitch, instanceName, section, accessKind, uId, network, callee, type, dataTypeName, identManager, parameterArea, comment, canCreateIdents, ref instanceRefId);
		}

		/// <summary>
		/// Opens the call dialog for a plain block call. The outputs are set to defaults first
		/// (block number -1, no session data), so they are defined even when false is returned.
		/// </summary>
		public bool ShowJanyDialog(int calleeRefId, InstanceModeType preselectedMode, ref string instanceName, ref string namespaceName, out InstanceModeType instanceMode, out bool autoBlockNumber, out int blockNumber, bool allowLocal, out object sessionData)
		{
			instanceMode = default(InstanceModeType);
			autoBlockNumber = false;
			blockNumber = -1;
			sessionData = null;
			ICodeBlockOperand calleeIdent = GetCalleeIdent(calleeRefId);
			// GetCalleeIdent returns only IFBBlock or ICBBlock idents. An invalid ident still
			// passes when its state carries one of the accessibility states.
			if (calleeIdent == null || (!calleeIdent.IsValid() && !IsIdentWithAccessiblityState(calleeIdent)))
			{
				return false;
			}
			// Global instances are allowed here, and parameter instances only when the callee is
			// not an ICBBlock. No type, default instance name or block name is passed on.
			return ShowCallBlockTypeMessageBox(preselectedMode, ref instanceName, ref namespaceName, out instanceMode, out autoBlockNumber, out blockNumber, calleeIdent.GetBlockBL(), null, m_CodeBlock.FeedbackContext, allowLocal, allowGlobal: true, !(calleeIdent is ICBBlock), null, null, out sessionData);
		}

		public bool ShowJanyForPolymorphicInfo(int genericTypeRefId, InstanceModeType preselectedMode, TemplateParameterNamesAndValues templateParameterNamesAndValues, ref string instanceName, ref string namespaceName, out InstanceModeType instanceMode, out int blockNumber, bool allowLocal)
		{
			instanceMode = default(InstanceModeType);
			blockNumber = -1;
			// Opens the call dialog for a polymorphic instruction, fed with the callee, library
			// type and default names resolved from the template parameter values.
			IInstructionInternal instructionIdent = GetInstructionIdent(genericTypeRefId);
			if (instructionIdent == null)
			{
				return false;
			}
			// An invalid instruction is still accepted when it is only out of date, either by its
			// own flags or together with its parent code unit.
			if (!instructionIdent.IsValid() && !IsInstructionOutOfDate(instructionIdent) && !IsInstructionParentOutOfDate(instructionIdent))
			{
				return false;
			}
			// Stops when the template parameter values give neither a callee nor a data type name.
			if (!TryGetCalleeOrType(instructionIdent, forMultiInstance: false, templateParameterNamesAndValues, out var callee, out var type, out var _))
			{
				return false;
			}
			// The callee's original part name feeds the instruction's default instance name. An
			// invalid default name yields an empty string, which makes the suggestion helpers fall
			// back to a block-based name.
			string partNameOrNull = GetPartNameOrNull(callee);
			string predefinedInstanceName = GetPredefinedInstanceName(instructionIdent, partNameOrNull);
			string defaultName = instructionIdent.GetDefaultName();
			// Local instances are offered only when the instruction allows them and the caller
			// permits them. The same flag also decides whether parameter instances are offered.
			bool allowLocal2 = CanInstanceBeLocalAndIsLocalAllowed(instructionIdent, allowLocal);
			// The instruction's default name is passed as the block name, so generated name
			// suggestions build on it instead of on the callee's name.
			bool result = ShowCallBlockTypeMessageBox(preselectedMode, ref instanceName, ref namespaceName, out instanceMode, out var autoBlockNumber, out blockNumber, callee.GetBlockBL(), type, m_CodeBlock.FeedbackContext, allowLocal2, instructionIdent.CanInstanceBeGlobal(), allowLocal2, predefinedInstanceName, defaultName, out var _);
			// Automatic numbering is reported to the caller as block number -1.
			if (autoBlockNumber)
			{
				blockNumber = -1;
			}
			return result;
		}

		/// <summary>
		/// Returns a handle meant for a using scope: merges reported while it is open are appended
		/// to identMerges when it is disposed. Without an ident manager or a notification service,
		/// the handle does nothing and identMerges is left unchanged.
		/// </summary>
		public IDisposable CollectIdentMerges(IIdentManagerExternal identManager, IList<MergedIdents> identMerges)
		{
			if (identManager == null)
			{
				return OnDispose.DoNothing();
			}
			INotificationServiceIdent service = identManager.GetService<INotificationServiceIdent>();
			if (service == null)
			{
				return OnDispose.DoNothing();
			}
			IdentMergeHelper helper = new IdentMergeHelper(service);
			helper.Subscribe();
			return OnDispose.Invoke(delegate
			{
				helper.Unsubscribe();
				identMerges.AddRange(helper.MergedIdents);
			});
		}

		public bool TryChangeMultiOrParameterInstanceType(IInstruction instruction, IInterfaceAccess multiOrParameterInstance, string newTemplateParameter)
		{
			return m_TemplateParameterHelper.TryChangeMultiOrParameterInstanceType(instruction, multiOrParameterInstance, newTemplateParameter);
		}

		private static bool CanInstanceBeLocalAndIsLocalAllowed(IInstructionInternal instruction, bool allowLocal)
		{
			return instruction.CanInstanceBeLocal() && allowLocal;
		}

		private static bool IsInstructionOutOfDate(IInstruction instruction)
		{
			if (instruction == null)
			{
				throw new ArgumentNullException("instruction");
			}
			// True when any of the out-of-date flags is set in the ident state.
			return (IdentStates.OutOfDateFlags & instruction.IdentState) != 0;
		}

		private static bool IsInstructionParentOutOfDate(IInstruction instruction)
		{
			if (instruction == null)
			{
				throw new ArgumentNullException("instruction");
			}
			// An exact comparison, so this is true only when the state equals that single value
			// and no other flag is set.
			return instruction.IdentState == IdentStates.IdentOutOfDateWithParentCodeUnit;
		}

		private bool CanGetCalleeOrType(IInstruction instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues)
		{
			return TryGetCalleeOrType(instruction, forMultiInstance: false, templateParameterNamesAndValues, out var _, out var _, out var _);
		}

		/// <summary>
		/// Resolves what an instruction call needs from its template parameter values. callee is a
		/// code block, replaced by a specific implementation when one exists, and type is a library
		/// element found by data type name. It returns false only when there is neither a callee
		/// nor a data type name, and a true result does not guarantee that type was found.
		/// </summary>
		private bool TryGetCalleeOrType(IInstruction instruction, bool forMultiInstance, TemplateParameterNamesAndValues templateParameterNamesAndValues, out ICoreObject callee, out ICoreObject type, out string dataTypeName)
		{
			callee = instruction.LibraryElementServices.GetCodeBlock(templateParameterNamesAndValues.TypeNames, templateParameterNamesAndValues.TypeValues, templateParameterNamesAndValues.OperationNames, templateParameterNamesAndValues.OperationValues);
			if (callee != null)
			{
				// The implementation lookup is tried only when a generic code block was found, and
				// it replaces that block when it returns one.
				ICoreObject implementationFromInstruction = m_InstructionImplementationProvider.GetImplementationFromInstruction((IInstructionInternal)instruction, templateParameterNamesAndValues);
				if (implementationFromInstruction != null)
				{
					callee = implementationFromInstruction;
				}
			}
			type = null;
			dataTypeName = instruction.LibraryElementServices.GetDataTypeName(templateParameterNamesAndValues.TypeNames, templateParameterNamesAndValues.TypeValues, templateParameterNamesAndValues.OperationNames, templateParameterNamesAndValues.OperationValues);
			string lookupTypeName = null;
			// The InstanceDB marker means there is no separate data type. A multi instance then
			// uses the instruction name as its type name, and a data block instance gets none.
			if (string.Equals(dataTypeName, "InstanceDB", StringComparison.Ordinal))
			{
				dataTypeName = (forMultiInstance ? instruction.Name : null);
			}
			else if (forMultiInstance)
			{
				string name = instruction.Name;
				// Template instructions get a synthesized type name, while lookupTypeName keeps the original
				// name for the library lookup. For example, instruction "N" with a type class
				// member named Real gives "N_REAL".
				if (m_InstructionTypeHelper.IsInstructionWithTemplateParameter(name))
				{
					lookupTypeName = dataTypeName;
					dataTypeName = name + "_" + templateParameterNamesAndValues.TypeValues[0].TypeClass.ToString().ToUpperInvariant();
				}
			}
			if (callee == null && dataTypeName == null)
			{
				return false;
			}
			// The library lookup runs when there is no callee or when a type name exists. For
			// example, an InstanceDB result outside a multi instance leaves dataTypeName null;
			// with a callee present, type stays null and the instance is later built from the
			// callee.
			if (callee == null || dataTypeName != null)
			{
				VELVOTROLibraryService pLCLibraryService = m_WorkingContext.DlcManager.LoadByDlcId<VELVOTROLibraryServiceInternal>(DlcIds.Iecpl.BlockLogic.PlcLibraryService);
				ICodeBlock codeBlock = m_CodeBlock;
				// For template instructions the original name is searched, not the synthesized
				// one. The search uses the code block's library element namespace.
				VELVOTROLibraryElement velvoTroLibraryElement = pLCLibraryService.FindPlcLibraryElement(lookupTypeName ?? dataTypeName, ((ITargetInfoProvider)codeBlock).ControllerTarget, GetLibraryElementNamespace(codeBlock));
				type = velvoTroLibraryElement?.CoreObject;
			}
			return true;
		}

		private static LibraryElementNamespace GetLibraryElementNamespace(IBlock block)
		{
			// Blocks without the internal interface, and null blocks, default to the project
			// namespace.
			return (block as ICodeBlockInternal)?.LibraryElementNamespace ?? LibraryElementNamespace.Project;
		}

		private string GetMultiNameSuggestion(IIECPLObject callee, string suggestedName)
		{
			return GetMultiNameSuggestion(callee, suggestedName, null);
		}

		/// <summary>
		/// An empty suggestion is built from blockName, or from the callee's display name when
		/// blockName is empty. The base is cut to 111 characters so that appending _Instance (9
		/// characters) stays within 120; for example, Pump becomes Pump_Instance. The result is
		/// then made unique among the block's members.
		/// </summary>
		private string GetMultiNameSuggestion(IIECPLObject callee, string suggestedName, string blockName)
		{
			if (suggestedName == null)
			{
				suggestedName = string.Empty;
			}
			if (suggestedName.Length == 0)
			{
				suggestedName = (string.IsNullOrEmpty(blockName) ? GetBlockName(callee) : blockName);
				int maxBaseLength = 111;
				if (suggestedName.Length > maxBaseLength)
				{
					suggestedName = suggestedName.Remove(maxBaseLength);
				}
				suggestedName += "_Instance";
			}
			IMemberStructuralView service = ((IBusinessLogicObject)m_CodeBlock).CoreObject.GetService<IMemberStructuralView>();
			// Switches the structural view to managed members before asking for a unique name, so
			// uniqueness is judged within that view.
			service.ViewElements = ViewElements.ManagedMemberView;
			return ((IMemberRoot)service).Children.GetUniqueName(suggestedName);
		}

		private string GetBlockName(IIECPLObject block)
		{
			return PLCLibraryUtilities.GetLibraryPartDisplayNameOrEntityName(((IBusinessLogicObject)block).CoreObject);
		}

		private bool HasBlockNamespace(IIECPLObject block)
		{
			// A null block has no namespace. Otherwise the namespace entity service decides, and
			// an empty namespace counts as none.
			if (block == null)
			{
				return false;
			}
			INamespaceEntity service = DlcExtensions.GetService<INamespaceEntity>(block);
			return !string.IsNullOrEmpty(service.Namespace);
		}

		private string GetDBNameSuggestion(IIECPLObject callee, IBlockService blockService, string suggestedEntityName, string namespaceName)
		{
			return GetDBNameSuggestion(callee, blockService, suggestedEntityName, namespaceName, null);
		}

		/// <summary>
		/// Uses the same scheme as the multi instance suggestion, but cuts the base to 117
		/// characters and appends _DB (3 characters); for example, Pump becomes Pump_DB. Uniqueness
		/// is checked among data blocks.
		/// </summary>
		private string GetDBNameSuggestion(IIECPLObject callee, IBlockService blockService, string entityName, string namespaceName, string blockName)
		{
			if (entityName == null)
			{
				entityName = string.Empty;
			}
			if (entityName.Length == 0)
			{
				entityName = (string.IsNullOrEmpty(blockName) ? GetBlockName(callee) : blockName);
				int maxBaseLength = 117;
				if (entityName.Length > maxBaseLength)
				{
					entityName = entityName.Remove(maxBaseLength);
				}
				entityName += "_DB";
			}
			// When the callee has no namespace, the unique name is returned as it is. Otherwise
			// the name is prefixed with namespaceName and a dot, made unique, and only its entity
			// part is returned, so the caller keeps the namespace separately.
			if (!HasBlockNamespace(callee))
			{
				return blockService.GetUniqueName(((IBusinessLogicObject)m_CodeBlock).CoreObject, entityName, BlockClass.DataBlock);
			}
			string name = (string.IsNullOrEmpty(namespaceName) ? entityName : (namespaceName + "." + entityName));
			string fullyQualifiedName = blockService.GetUniqueName(((IBusinessLogicObject)m_CodeBlock).CoreObject, name, BlockClass.DataBlock);
			NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(fullyQualifiedName, out var entityName2, out var _);
			return entityName2;
		}

		/// <summary>
		/// Adds a multi or parameter instance for a plain function block call. A missing ident
		/// manager, callee ident or block service raises InvalidOperationException.
		/// </summary>
		private IMessageCell ProcessJanyInfoMulti(IIdentification network, int uID, int calleeRefID, string instanceName, InstanceModeType instanceMode, bool canCreateIdents, ref int instanceRefID)
		{
			IIdentManager identManager = (IIdentManager)m_CodeBlock.IdentManager;
			if (identManager == null)
			{
				throw new InvalidOperationException();
			}
			IFBBlock fBBlock = (IFBBlock)identManager.Get(calleeRefID);
			if (fBBlock == null)
			{
				throw new InvalidOperationException();
			}
			if (!(((ILanguageServiceProvider)m_CodeBlock).GetLanguageService(typeof(IBlockService)) is IBlockService))
			{
				throw new InvalidOperationException();
			}
			// Uses the same sections and access kinds as ProcessPolymorphicInfo: InOut for
			// parameter instances and Static otherwise. No type, type name, remanence or comment
			// is passed on.
			Section section = ((instanceMode == InstanceModeType.ParameterInstance) ? Section.InOut : Section.Static);
			CrossRefAccessKind accessKind = ((instanceMode == InstanceModeType.ParameterInstance) ? (CrossRefAccessKind.ReferenceForWrite | CrossRefAccessKind.ReferenceForRead | CrossRefAccessKind.Call) : (CrossRefAccessKind.Definition | CrossRefAccessKind.ReferenceForRead));
			return ProcessMultiInstance(typeChange: false, instanceName, section, accessKind, uID, network, fBBlock.GetBlock(), null, null, identManager, null, null, canCreateIdents, ref instanceRefID);
		}

		private IMessageCell ProcessJanyInfoDB(IIdentification network, int uID, int calleeRefID, string instanceName, string namespaceName, bool autoBlockNumber, int blockNumber, bool canCreateIdents, ref int instanceRefID)
		{
			// Creates or reuses the single instance data block for a plain block call. A missing
			// ident manager or block service raises InvalidOperationException.
			if (!(((IIECPLObject)m_CodeBlock).IdentManager is IIdentManager identManager))
			{
				throw new InvalidOperationException();
			}
			ICodeBlockOperand calleeIdent = (ICodeBlockOperand)identManager.Get(calleeRefID);
			if (!(((ILanguageServiceProvider)m_CodeBlock).GetLanguageService(typeof(IBlockService)) is IBlockService blockService))
			{
				throw new InvalidOperationException();
			}
			// Automatic numbering is passed on as block number -1 and is also stored as the
			// AutoNumber initial value, which a newly created data block receives.
			if (autoBlockNumber)
			{
				blockNumber = -1;
			}
			NameObjectCollection nameObjectCollection = new NameObjectCollection();
			nameObjectCollection["AutoNumber"] = autoBlockNumber;
			return ProcessDBInstance(typeChange: false, instanceName, namespaceName, blockNumber, nameObjectCollection, uID, network, calleeIdent.GetBlock(), null, identManager, blockService, canCreateIdents, ref instanceRefID);
		}

		/// <summary>
		/// Prepares and shows the call dialog, then returns the user's choice through the ref and
		/// out parameters. Name suggestions for all three modes are computed beforehand, and
		/// afterwards local names get the '#' prefix and renamed single instances are relinked.
		/// </summary>
		private bool ShowCallBlockTypeMessageBox(InstanceModeType preselectedMode, ref string instanceName, ref string namespaceName, out InstanceModeType instanceMode, out bool autoBlockNumber, out int blockNumber, IIECPLObject callee, ICoreObject type, IFeedbackContext feedbackContext, bool allowLocal, bool allowGlobal, bool allowParameter, string defaultInstanceName, string blockName, out object sessionData)
		{
			instanceMode = default(InstanceModeType);
			autoBlockNumber = true;
			blockNumber = -1;
			sessionData = null;
			// There is nothing to instantiate when neither a callee nor a type is given.
			if (callee == null && type == null)
			{
				return false;
			}
			IBlockService blockService = ((IBusinessLogicObject)m_CodeBlock).CoreObject.GetCommonService<IBlockService>();
			InstancesProhibition instancesProhibition = new InstancesProhibition();
			// Instance prohibitions for this caller and callee can only switch off modes the
			// caller offered; they never switch one on.
			if (instancesProhibition.AreSingleInstancesProhibited(m_CodeBlock, callee))
			{
				allowGlobal = false;
			}
			if (instancesProhibition.AreMultiInstancesProhibited(m_CodeBlock, callee))
			{
				allowLocal = false;
			}
			if (instancesProhibition.AreParameterInstancesProhibited(m_CodeBlock, callee))
			{
				allowParameter = false;
			}
			// The extension session, possibly null, is handed to the dialog, and the dialog's
			// SessionData is returned to the caller after OK.
			ICallHandlingExtensionSession callHandlingExtensionSession = CreateExtensionSession(((IBusinessLogicObject)m_CodeBlock).CoreObject, callee?.CoreObject);
			using (ICallBlockDialog callBlockDialog = m_CallBlockDialogCreator.CreateDialog(((IBusinessLogicObject)m_CodeBlock).CoreObject, callee?.CoreObject, type, feedbackContext, m_WorkingContext, allowLocal, allowGlobal, allowParameter, callHandlingExtensionSession))
			{
				callBlockDialog.StartPosition = FormStartPosition.CenterParent;
				// When no namespace is given, a containing unit other than the default unit
				// supplies its default namespace.
				if (string.IsNullOrEmpty(namespaceName))
				{
					ISwUnit containingUnit = GetContainingUnit(((IBusinessLogicObject)m_CodeBlock).CoreObject);
					if (containingUnit != null && !containingUnit.IsDefaultUnit)
					{
						namespaceName = containingUnit.DefaultNamespace;
					}
				}
				string dBNameSuggestion;
				string multiNameSuggestion;
				string multiNameSuggestion2;
				// A name the caller already has is corrected through the dialog, which may also
				// yield a block number. The corrected name is kept for the preselected mode while
				// the other modes get generated suggestions. Without a preselected mode, the
				// corrected name seeds every suggestion.
				if (!string.IsNullOrEmpty(instanceName))
				{
					instanceName = callBlockDialog.GetCorrectInstanceName(instanceName, out blockNumber);
					switch (preselectedMode)
					{
					case InstanceModeType.MultiInstance:
					case InstanceModeType.ParameterInstance:
						dBNameSuggestion = GetDBNameSuggestion(callee, blockService, defaultInstanceName, namespaceName, blockName);
						multiNameSuggestion = instanceName;
						multiNameSuggestion2 = instanceName;
						break;
					case InstanceModeType.SingleInstance:
						dBNameSuggestion = instanceName;
						multiNameSuggestion = GetMultiNameSuggestion(callee, defaultInstanceName, blockName);
						multiNameSuggestion2 = GetMultiNameSuggestion(callee, defaultInstanceName, blockName);
						break;
					default:
						dBNameSuggestion = GetDBNameSuggestion(callee, blockService, instanceName, namespaceName, blockName);
						multiNameSuggestion = GetMultiNameSuggestion(callee, instanceName, blockName);
						multiNameSuggestion2 = GetMultiNameSuggestion(callee, instanceName, blockName);
						break;
					}
				}
				else
				{
					dBNameSuggestion = GetDBNameSuggestion(callee, blockService, defaultInstanceName, namespaceName, blockName);
					multiNameSuggestion = GetMultiNameSuggestion(callee, defaultInstanceName, blockName);
					multiNameSuggestion2 = GetMultiNameSuggestion(callee, defaultInstanceName, blockName);
				}
				// For a preselected single instance with no block number from the name, an
				// existing block with that name must be a data block, and its number is shown; any
				// other existing block makes the call return false. When the name carried a block
				// number, numbering becomes manual and the data block suggestion falls back to the
				// default name.
				switch (preselectedMode)
				{
				case InstanceModeType.SingleInstance:
					callBlockDialog.InstanceMode = InstanceModeType.SingleInstance;
					if (blockNumber < 0)
					{
						ICoreObject coreObject = null;
						if (!string.IsNullOrEmpty(instanceName))
						{
							coreObject = blockService.FindBlockByName(((IBusinessLogicObject)m_CodeBlock).CoreObject, BlockClass.Unknown, instanceName);
						}
						if (coreObject != null)
						{
							callBlockDialog.BlockNumberMode = BlockNumberModeType.Automatic;
							if (IecplUtilities.GetBusinessLogicBlock(coreObject) is IDataBlock dataBlock2)
							{
								callBlockDialog.BlockNumber = ((IIECPLObject)dataBlock2).Number;
								break;
							}
							return false;
						}
						callBlockDialog.BlockNumberMode = BlockNumberModeType.Automatic;
					}
					else
					{
						dBNameSuggestion = GetDBNameSuggestion(callee, blockService, defaultInstanceName, namespaceName, blockName);
						callBlockDialog.BlockNumberMode = BlockNumberModeType.Manual;
						callBlockDialog.BlockNumber = blockNumber;
					}
					break;
				case InstanceModeType.MultiInstance:
				case InstanceModeType.ParameterInstance:
					callBlockDialog.InstanceMode = preselectedMode;
					callBlockDialog.BlockNumberMode = BlockNumberModeType.Automatic;
					break;
				default:
					callBlockDialog.InstanceMode = InstanceModeType.SingleInstance;
					callBlockDialog.BlockNumberMode = BlockNumberModeType.Automatic;
					break;
				}
				callBlockDialog.SetInstanceNamesAndNamespace(dBNameSuggestion, namespaceName, multiNameSuggestion, multiNameSuggestion2);
				ICoreExtensionFacade instance = CoreExtensionFacade.Instance;
				ISplSwUnitAccessibilityCheck unitService = ((ICoreExtensionServiceFacade)instance).GetUnitService<ISplSwUnitAccessibilityCheck>(((ITargetInfoProvider)m_CodeBlock).ControllerTarget);
				// If the callee's unit is not accessible from this block's unit, the dialog is
				// never shown and false is returned.
				if (unitService != null && !unitService.IsAccessible((ISplSwUnitAccessibleElement)((ICoreExtensionServiceFacade)instance).GetUnitService<ISplSwUnitCodeElement>(((IBusinessLogicObject)m_CodeBlock).CoreObject), (ISplSwUnitAccessibleElement)((ICoreExtensionServiceFacade)instance).GetUnitService<ISplSwUnitCodeElement>(callee?.CoreObject), out var _))
				{
					return false;
				}
				// Any result other than OK returns false, although instanceName, namespaceName and
				// blockNumber may already have been adjusted above.
				if (callBlockDialog.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
				sessionData = callBlockDialog.SessionData;
				instanceMode = callBlockDialog.InstanceMode;
				string previousInstanceName = instanceName;
				instanceName = callBlockDialog.InstanceName;
				namespaceName = callBlockDialog.Namespace;
				switch (instanceMode)
				{
				case InstanceModeType.SingleInstance:
					// When the user renamed a single instance, the instance data block of the
					// dialog's callee is relinked to the new name.
					if (previousInstanceName != callBlockDialog.InstanceName)
					{
						InstanceDBUtil.RelinkInstanceDB(callBlockDialog.Callee, callBlockDialog.InstanceName);
					}
					break;
				case InstanceModeType.MultiInstance:
				case InstanceModeType.ParameterInstance:
					// Same prefix rule as in ProcessJanyInfo: quote names that have special
					// characters, then prefix '#' unless it is already there.
					if (!instanceName.StartsWith("#"))
					{
						if (StringUtils.HasSpecialCharacter(instanceName))
						{
							instanceName = StringUtils.QuoteString(instanceName);
						}
						instanceName = "#" + instanceName;
					}
					break;
				}
				// Automatic numbering is reported as true together with whatever number the dialog
				// holds.
				autoBlockNumber = callBlockDialog.BlockNumberMode == BlockNumberModeType.Automatic;
				blockNumber = callBlockDialog.BlockNumber;
			}
			return true;
		}

		private static bool CheckMultiBlocks(ICodeBlock blockA, ICodeBlock blockB)
		{
			// Two blocks are the same when their core object ids are equal. A null on either side
			// counts as different.
			if (blockA != null && blockB != null)
			{
				return ((IBusinessLogicObject)blockA).CoreObject.Id == ((IBusinessLogicObject)blockB).CoreObject.Id;
			}
			return false;
		}

		private static InstanceHandling CheckExistingIdentForDB(int instanceRefId, ICoreObject callee, ICoreObject type, IIdentManager identManager)
		{
			// Only an existing data block ident that is not a TRef is compared; everything else
			// yields Ignore. Without callee and type the result is DifferentType. A classic
			// instance DB fits only a callee whose block class and number match, and an IEC
			// instance fits only a type it derives from.
			InstanceHandling result = InstanceHandling.Ignore;
			if (instanceRefId != 0)
			{
				IIdent ident = identManager.Get(instanceRefId);
				if (ident is IDBBlockInternal iDBBlockInternal && ((ITypeOperand)iDBBlockInternal).GetBlock() != null && !((ITypeOperand)iDBBlockInternal).GetBlock().IsTRef)
				{
					if (callee == null && type == null)
					{
						result = InstanceHandling.DifferentType;
					}
					if (result != InstanceHandling.DifferentType)
					{
						DatablockType typeOfDB = iDBBlockInternal.TypeOfDB;
						switch (typeOfDB)
						{
						case DatablockType.InstanceDb:
						case DatablockType.FbInstanceDb:
							if (type != null)
							{
								result = InstanceHandling.DifferentType;
							}
							break;
						case DatablockType.IecInstance:
						case DatablockType.IecInstanceDb:
							if (type == null)
							{
								result = InstanceHandling.DifferentType;
							}
							break;
						}
						if (result != InstanceHandling.DifferentType)
						{
							if (typeOfDB == DatablockType.InstanceDb || typeOfDB == DatablockType.FbInstanceDb)
							{
								IDataBlock dataBlock = (IDataBlock)IecplUtilities.GetBusinessLogicBlock(((ITypeOperand)iDBBlockInternal).GetBlock());
								IBlock block = (IBlock)IecplUtilities.GetBusinessLogicBlock(callee);
								if (dataBlock.DatablockType.OfType.BlockClass == ((IIECPLObject)block).Blocktype && dataBlock.DatablockType.OfType.Number == ((IIECPLObject)block).Number)
								{
									result = InstanceHandling.SameType;
								}
								else
								{
									result = InstanceHandling.DifferentType;
								}
							}
							else if (typeOfDB == DatablockType.IecInstance || typeOfDB == DatablockType.IecInstanceDb)
							{
								// Walks from the data block to its prototype through
								// GeneratedFromMaster and then IsDerivedFrom, and a missing link
								// at either step counts as a different type. type cannot be null
								// here, because the switch above already marked that case as
								// different.
								ICoreObject prototype = ((ITypeOperand)iDBBlockInternal).GetBlock().GetLinkedObject(DataBlockData.GeneratedFromMaster);
								prototype = prototype?.GetLinkedObject(DataBlockData.IsDerivedFrom);
								if (prototype == null)
								{
									result = InstanceHandling.DifferentType;
								}
								else
								{
									result = ((!prototype.Id.Equals(type.Id)) ? InstanceHandling.DifferentType : InstanceHandling.SameType);
								}
							}
						}
					}
				}
			}
			return result;
		}

		private InstanceHandling CheckExistingIdentForMulti(int instanceRefId, ICoreObject callee, ICoreObject type, IIdentManager identManager)
		{
			// Works like CheckExistingIdentForDB for a valid interface access in a function block.
			// MFB and MFCB instances fit a callee with the same code block, and InstanceClass
			// members fit a type whose name equals the member's type name.
			InstanceHandling instanceHandling = InstanceHandling.Ignore;
			if (instanceRefId != 0)
			{
				IIdent ident = identManager.Get(instanceRefId);
				if (ident is IInterfaceAccess interfaceAccess)
				{
					BlockClass blocktype = m_CodeBlock.Blocktype;
					if ((blocktype == BlockClass.FunctionBlock || blocktype == BlockClass.CompatibleFunctionBlock) && ((IIdent)interfaceAccess).IsValid())
					{
						if (callee == null && type == null)
						{
							instanceHandling = InstanceHandling.DifferentType;
						}
						if (instanceHandling != InstanceHandling.DifferentType)
						{
							IAccessLookupResult accessLookupResult = null;
							IBLBlockInterface blockInterface = ((IIECPLObject)m_CodeBlock).BlockInterface;
							if (blockInterface != null)
							{
								// The member is found through the interface access's path of
								// names. If the lookup fails, an MFB or MFCB instance stays Ignore
								// instead of becoming DifferentType.
								AccessPath accessPath = GetAccessPathFromAccessObjects(interfaceAccess.AccessObjects);
								accessLookupResult = blockInterface.Lookup(accessPath);
							}
							switch (((IOperand)interfaceAccess).Type.TypeClass)
							{
							case TypeClass.MFBInstance:
							case TypeClass.MFCBInstance:
								if (type != null)
								{
									instanceHandling = InstanceHandling.DifferentType;
								}
								break;
							case TypeClass.InstanceClass:
								if (type == null)
								{
									instanceHandling = InstanceHandling.DifferentType;
								}
								break;
							}
							if (instanceHandling != InstanceHandling.DifferentType)
							{
								if (((IOperand)interfaceAccess).Type.TypeClass == TypeClass.MFBInstance || ((IOperand)interfaceAccess).Type.TypeClass == TypeClass.MFCBInstance)
								{
									if (accessLookupResult != null)
									{
										ICodeBlock codeBlock = IecplUtilities.GetBusinessLogicBlock(accessLookupResult.Member.TypeData.GetExternalType()) as ICodeBlock;
										ICodeBlock codeBlock2 = IecplUtilities.GetBusinessLogicBlock(callee) as ICodeBlock;
										if (codeBlock != null && codeBlock2 != null && ((IBusinessLogicObject)codeBlock).CoreObject.Id == ((IBusinessLogicObject)codeBlock2).CoreObject.Id)
										{
											instanceHandling = InstanceHandling.SameType;
										}
										else
										{
											instanceHandling = InstanceHandling.DifferentType;
										}
									}
								}
								else if (accessLookupResult != null && type != null)
								{
									ICoreAttributes coreAttributes = type.GetCoreAttributes();
									IMember member = accessLookupResult.Member;
									if (member != null && coreAttributes != null && member.TypeName == coreAttributes.Name)
									{
										instanceHandling = InstanceHandling.SameType;
									}
									else
									{
										instanceHandling = InstanceHandling.DifferentType;
									}
								}
							}
						}
					}
				}
			}
			return instanceHandling;
		}

		private IMessageCell ProcessDBInstance(bool typeChange, string instanceName, string namespaceName, int blockNumber, NameObjectCollection initialValues, int uID, IIdentification network, ICoreObject callee, ICoreObject type, IIdentManager identManager, IBlockService blockService, bool canCreateIdents, ref int instanceRefID)
		{
			// Finds or creates the data block for a single instance, checks that it fits the
			// callee or type, and, when asked, replaces the ident at the call location with a data
			// block ident. Returns null on success or a logged message cell.
			IIdent ident = null;
			if (instanceRefID != 0)
			{
				ident = identManager.Get(instanceRefID);
				IInterfaceAccess interfaceAccess = ident as IInterfaceAccess;
				IDBBlock iDBBlock = ident as IDBBlock;
				BlockClass blocktype = m_CodeBlock.Blocktype;
				// Early exit when the existing ident is a valid data block with the same displayed
				// name and a matching or unrequested number. This does not apply when the ident is
				// an interface access inside a function block.
				if ((interfaceAccess == null || (blocktype != BlockClass.FunctionBlock && blocktype != BlockClass.CompatibleFunctionBlock)) && iDBBlock != null && (iDBBlock.Number == blockNumber || blockNumber <= 0))
				{
					if (iDBBlock.Display() == instanceName && iDBBlock.IsValid())
					{
						return null;
					}
				}
			}
			// The data block is first searched by its qualified name. Only if that fails and a
			// positive number is given is it searched by address; for example, block number 5
			// looks for "DB 5".
			string name = (string.IsNullOrEmpty(namespaceName) ? instanceName : (namespaceName + "." + instanceName));
			ICoreObject coreObject = blockService.FindBlockByName(((IBusinessLogicObject)m_CodeBlock).CoreObject, BlockClass.Unknown, name);
			if (coreObject == null && blockNumber > 0)
			{
				ICoreObject[] foundBlocks = BlockLookupUtil.FindBlockByAddress(blockService, ((IBusinessLogicObject)m_CodeBlock).CoreObject, "DB " + blockNumber);
				// Exactly one hit is taken. Several hits are an error, and no hit leads to
				// creation below.
				if (foundBlocks.Length == 1)
				{
					coreObject = foundBlocks[0];
				}
				if (foundBlocks.Length > 1)
				{
					return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_WRONG_DB", DisplayStrategy.BlockMessage);
				}
			}
			// An existing block that is not a data block is rejected.
			if (coreObject != null && !coreObject.IsTypeOf(DataBlockData.FullName))
			{
				return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_WRONG_DB", DisplayStrategy.BlockMessage);
			}
			bool dbFits = false;
			IDataBlock dataBlock = null;
			IList<MergedIdents> mergedIdents = null;
			// An existing non-TRef block must fit. For a type, its GeneratedFromMaster link must
			// be that type; for a callee, the data block's OfType class and number must match. A
			// fitting callee data block with a different requested number is renumbered through
			// its absolute name, built from the block type text and the number.
			if (coreObject != null && !coreObject.IsTRef)
			{
				dataBlock = (IDataBlock)IecplUtilities.GetBusinessLogicBlock(coreObject);
				if (type != null)
				{
					ICoreObject linkedObject = coreObject.GetLinkedObject(DataBlockData.GeneratedFromMaster);
					if (linkedObject != null && linkedObject.Id.Equals(type.Id))
					{
						dbFits = true;
					}
				}
				else if (callee != null)
				{
					IBlock block = (IBlock)IecplUtilities.GetBusinessLogicBlock(callee);
					if (dataBlock.DatablockType.OfType.BlockClass == ((IIECPLObject)block).Blocktype && dataBlock.DatablockType.OfType.Number == ((IIECPLObject)block).Number)
					{
						dbFits = true;
					}
					if (dbFits && blockNumber > 0 && ((IIECPLObject)dataBlock).Number != blockNumber)
					{
						dataBlock.SetAbsoluteName($"{((IIECPLObject)dataBlock).Blocktype}{blockNumber}");
					}
				}
				if (!dbFits)
				{
					return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_WRONG_DB", DisplayStrategy.BlockMessage);
				}
			}
			else
			{
				// On a type switch with no previous instance, the name becomes a unique data block
				// name suggestion.
				if (typeChange && instanceRefID == 0)
				{
					instanceName = GetDBNameSuggestion((IIECPLObject)callee.GetBlockBL(), blockService, instanceName, namespaceName);
				}
				INotificationServiceIdent service = identManager.GetService<INotificationServiceIdent>();
				IdentMergeHelper identMergeHelper = new IdentMergeHelper(service);
				// Merges are recorded only when an old ident exists and is not a data block ident.
				// They are read below to follow that ident to its replacement.
				if (ident != null && !(ident is IDBBlock))
				{
					identMergeHelper.Subscribe();
				}
				string sourceName;
				if (string.IsNullOrEmpty(namespaceName))
				{
					sourceName = instanceName;
				}
				else
				{
					sourceName = NamespaceUtilities.GetFullyQualifiedName(instanceName, namespaceName);
					// A namespaced data block is created under its fully qualified name and gets
					// the HasNamespace initial value.
					initialValues.Add("HasNamespace", value: true);
				}
				// The data block is created in the parent of this block's core object, and a type
				// takes precedence over a callee as its source.
				dataBlock = blockService.CreateDatablock(((IBusinessLogicObject)m_CodeBlock).CoreObject.GetParent(), sourceName, blockNumber, type ?? callee, ProgrammingLanguage.Brivobex, initialValues);
				// Unsubscribe does nothing when no subscription was made, and mergedIdents is then
				// null.
				identMergeHelper.Unsubscribe();
				mergedIdents = identMergeHelper.MergedIdents;
				if (dataBlock != null)
				{
					dbFits = true;
				}
				else
				{
					return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_NOT_A_VALID_DB", DisplayStrategy.BlockMessage);
				}
			}
			// With canCreateIdents false, only the block is checked or created and instanceRefID
			// is left unchanged.
			if (canCreateIdents && dbFits)
			{
				int refId = ((ICompileUnit)network.DataTag).RefID;
				CrossRefLocation crossRefLocation = new CrossRefLocation
				{
					AccessKind = CrossRefAccessKind.Definition,
					NetId = refId,
					OperationId = 64,
					UId = uID
				};
				// If the old ident was merged away while the data block was created, the first
				// merge that lists it supplies the ref id to clean up. refId2 is a copy because a
				// ref parameter cannot be captured by a lambda.
				if (instanceRefID != 0 && !(ident is IDBBlock) && mergedIdents != null)
				{
					int refId2 = instanceRefID;
					foreach (MergedIdents item in mergedIdents.Where((MergedIdents a) => a.DeletedIdentRefId.Contains(refId2)))
					{
						instanceRefID = item.TargetIdentRefId;
						break;
					}
				}
				if (instanceRefID != 0)
				{
					// The old ident's definition at this location is removed before a data block
					// ident is created for the same location.
					identManager.DeleteLocation(crossRefLocation, instanceRefID);
				}
				IDBBlock iDBBlock2 = (IDBBlock)identManager.IdentFactory.CreateTypeOperand(crossRefLocation, BlockClass.DataBlock, ((IIECPLObject)dataBlock).Number);
				// The new ident's ref id is returned to the caller through instanceRefID.
				instanceRefID = iDBBlock2.RefId;
			}
			return null;
		}

		private IMessageCell ProcessMultiInstance(bool typeChange, string instanceName, Section section, CrossRefAccessKind accessKind, int uID, IIdentification network, ICoreObject callee, ICoreObject type, string typeName, IIdentManager identManager, ParameterArea? parameterArea, string comment, bool canCreateIdents, ref int instanceRefID)
		{
			// Finds or adds the interface member for a multi or parameter instance, checks that it
			// fits the callee or type, and, when asked, parses the name into an ident at the call
			// location. Returns null on success or a logged message cell.
			if (instanceRefID != 0)
			{
				IIdent ident = identManager.Get(instanceRefID);
				IInterfaceAccess interfaceAccess = ident as IInterfaceAccess;
				IDBBlock iDBBlock = ident as IDBBlock;
				BlockClass blocktype = m_CodeBlock.Blocktype;
				// Early exit when the existing ident is a valid interface access in a function
				// block, shows the same name, and, if a type is given, carries a type of that
				// name.
				if (iDBBlock == null && interfaceAccess != null && (blocktype == BlockClass.FunctionBlock || blocktype == BlockClass.CompatibleFunctionBlock) && interfaceAccess.Display() == instanceName && interfaceAccess.IsValid() && (type == null || MultiDbTypeValid(type, interfaceAccess)))
				{
					return null;
				}
			}
			bool instanceFits = false;
			// An existing member with that name must fit the requested type or callee; otherwise a
			// new member is added.
			IAccessLookupResult accessLookupResult = m_MemberLocator.FindMember(instanceName);
			if (accessLookupResult != null && AccessLookupResult.MemberFound == accessLookupResult.Result)
			{
				IMember member = accessLookupResult.Member;
				if (type != null)
				{
					// A typed member fits when its external type's original part name equals the
					// type's name, when its type name equals that name, or when its library block
					// reference version GUID text equals that name, ignoring case.
					if (member != null && TypeClass.DInvalid != member.TypeData.OperandType && member.TypeData.GetExternalType() != null)
					{
						ICoreObject externalType = member.TypeData.GetExternalType();
						if (CheckDataType(type, externalType))
						{
							instanceFits = true;
						}
						else
						{
							ICoreAttributes attributeSet = type.GetAttributeSet<ICoreAttributes>();
							if (attributeSet != null && member.TypeName == attributeSet.Name)
							{
								instanceFits = true;
							}
							else if (attributeSet != null && null != member.TypeData.LibBlockRef && member.TypeData.LibBlockRef.VersionGuid.ToString().Equals(attributeSet.Name, StringComparison.OrdinalIgnoreCase))
							{
								instanceFits = true;
							}
						}
					}
					if (!instanceFits)
					{
						return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_WRONG_MULTI_INSTANCE", DisplayStrategy.BlockMessage);
					}
				}
				else if (callee != null)
				{
					TypeClass typeClass = ((member != null) ? member.TypeData.OperandType : TypeClass.DInvalid);
					// A member fits a callee only when it is an MFB or MFCB instance of the same
					// code block.
					if (member != null && (typeClass == TypeClass.MFBInstance || typeClass == TypeClass.MFCBInstance) && CheckMultiBlocks(IecplUtilities.GetBusinessLogicBlock(member.TypeData.GetExternalType()) as ICodeBlock, IecplUtilities.GetBusinessLogicBlock(callee) as ICodeBlock))
					{
						instanceFits = true;
					}
					if (!instanceFits)
					{
						return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_WRONG_MULTI_INSTANCE", DisplayStrategy.BlockMessage);
					}
				}
				// Reached when neither a type nor a callee is given.
				if (!instanceFits)
				{
					return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_NOT_A_VALID_MULTI_INSTANCE", DisplayStrategy.BlockMessage);
				}
			}
			else
			{
				if (typeChange && instanceRefID == 0)
				{
					instanceName = GetMultiNameSuggestion((IIECPLObject)callee.GetBlockBL(), instanceName);
				}
				// The member's type text is chosen in order. A library type gives typeName,
				// prefixed with its generic interface version and a colon when that attribute set
				// exists; otherwise the data type name alone is used; otherwise the callee's block
				// name. A callee name is quoted when it has special characters or carries type
				// object attributes.
				CreationParameters creationParameters = new CreationParameters("");
				bool typeSet = false;
				if (type != null)
				{
					creationParameters.Type = typeName;
					IGenericInterfaceData iGenericInterfaceData = type.TryGetAttributeSet<IGenericInterfaceData>();
					if (iGenericInterfaceData != null)
					{
						creationParameters.Type = iGenericInterfaceData.Version + ":" + creationParameters.Type;
					}
					typeSet = true;
				}
				else if (!string.IsNullOrEmpty(typeName))
				{
					creationParameters.Type = typeName;
					typeSet = true;
				}
				else if (callee != null)
				{
					ICodeBlock codeBlock = (ICodeBlock)IecplUtilities.GetBusinessLogicBlock(callee);
					string name = ((IIECPLObject)codeBlock).Name;
					if (StringUtils.HasSpecialCharacter(name))
					{
						name = StringUtils.QuoteString(name);
					}
					else
					{
						ICoreTypeObjectAttributes attributeSet2 = callee.GetAttributeSet<ICoreTypeObjectAttributes>();
						if (attributeSet2 != null)
						{
							name = StringUtils.QuoteString(name);
						}
					}
					creationParameters.Type = name;
					typeSet = true;
				}
				IMember member2 = null;
				if (typeSet)
				{
					// Only a valid, single-level symbolic name yields a member name. Anything else
					// adds no member and is reported as a wrong multi instance.
					SymbolicInfo symbolicInfo = SymbolicParser.Parse(instanceName);
					if (symbolicInfo.IsValid && symbolicInfo.Level == 1)
					{
						creationParameters.Name = symbolicInfo.Parts.First.Identifier;
						if (parameterArea.HasValue)
						{
							creationParameters.Remanence = parameterArea.Value;
						}
						creationParameters.CommentText = comment;
						creationParameters.VerifyWithExtensions = true;
						Siemens.Automation.CommonServices.SettingsService.ISettingsService settingsService = SettingsService;
						// HMI flags follow the user settings: accessible as configured, and
						// read-only unless writable is enabled.
						creationParameters.IsHMIRelevant = settingsService.GetValue<bool>(s_SetHMIAccessible);
						creationParameters.IsHMIReadOnly = !settingsService.GetValue<bool>(s_SetHMIWritable);
						IMemberContainer interfaceSection = GetInterfaceSection(section);
						// A section missing from this block's interface also ends in the wrong
						// multi instance message.
						if (interfaceSection != null)
						{
							member2 = interfaceSection.AddChild(creationParameters);
						}
					}
				}
				if (member2 != null)
				{
					instanceFits = true;
				}
				else
				{
					return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_WRONG_MULTI_INSTANCE", DisplayStrategy.BlockMessage);
				}
			}
			if (canCreateIdents && instanceFits)
			{
				int refId = ((ICompileUnit)network.DataTag).RefID;
				CrossRefLocation crossRefLocation = new CrossRefLocation
				{
					AccessKind = accessKind,
					NetId = refId,
					OperationId = 64,
					UId = uID
				};
				// Only a type switch removes the old ident's location here. Plain calls parse the
				// name into the location without removing anything first.
				if (typeChange && instanceRefID != 0)
				{
					identManager.DeleteLocation(crossRefLocation, instanceRefID);
				}
				// Parsing the name at this location yields the instance ident, and a failed parse
				// is reported as an invalid multi instance.
				if (!m_OperandSupport.Parse(((IIECPLObject)m_CodeBlock).IdentManager as IIdentManager, instanceName, out var instance, out var _, crossRefLocation))
				{
					return m_FeedbackContext.Log("FeedbackBlocklogic", "BL_NOT_A_VALID_MULTI_INSTANCE", DisplayStrategy.BlockMessage);
				}
				instanceRefID = instance.RefId;
			}
			return null;
		}

		private IMemberContainer GetInterfaceSection(Section section)
		{
			return MemberViewUtils.GetBlockInterfaceSection(m_CodeBlock, section);
		}

		private static bool MultiDbTypeValid(ICoreObject expectedType, IInterfaceAccess multiInstanceIdent)
		{
			// Compares the expected type and the instance's type by name only.
			return expectedType.GetName() == multiInstanceIdent.Type.Name;
		}

		private static string GetPartNameOrNull(ICoreObject callee)
		{
			string partName = null;
			// A null callee, or one without block source data, gives null.
			if (callee != null && callee.GetAttributeSet<IGeneralBlockSourceData>() is { } attributeSet)
			{
				partName = attributeSet.OriginalPartName;
			}
			return partName;
		}

		private static string GetPredefinedInstanceName(IInstructionInternal instruction, string partName)
		{
			string result = string.Empty;
			// Empty when there is no instruction or default name, or when the default name is not
			// valid.
			if (instruction != null && instruction.LibraryElementServices.GetDefaultName(partName) is { } defaultName)
			{
				result = defaultName.ToString();
				if (!defaultName.IsValid)
				{
					return string.Empty;
				}
			}
			return result;
		}

		private static AccessPath GetAccessPathFromAccessObjects(IAccessObject[] accessObjects)
		{
			// Builds the access path from the access object names, in their order.
			List<string> parts = accessObjects.Select((IAccessObject ao) => ao.Name).ToList();
			return new AccessPath(parts);
		}

		private ICodeBlockOperand GetCalleeIdent(int calleeRefId)
		{
			// Accepts only IFBBlock or ICBBlock operands; any other ident, or none, gives null.
			ICodeBlockOperand codeBlockOperand = ((IBaseIdentManager)((IIECPLObject)m_CodeBlock).IdentManager).Get(calleeRefId) as ICodeBlockOperand;
			if (!(codeBlockOperand is IFBBlock) && !(codeBlockOperand is ICBBlock))
			{
				return null;
			}
			return codeBlockOperand;
		}

		private IInstructionInternal GetInstructionIdent(int genericTypeRefId)
		{
			return ((IBaseIdentManager)((IIECPLObject)m_CodeBlock).IdentManager).Get(genericTypeRefId) as IInstructionInternal;
		}

		private bool CheckDataType(ICoreObject requiredType, ICoreObject externalType)
		{
			// A null argument or a missing attribute set gives false. Otherwise the external
			// type's original part name must equal the required type's name.
			if (requiredType == null)
			{
				return false;
			}
			if (externalType == null)
			{
				return false;
			}
			if (!(externalType.GetAttributeSet<IGeneralBlockSourceData>() is { } attributeSet))
			{
				return false;
			}
			if (!(requiredType.GetAttributeSet<ICoreAttributes>() is { } attributeSet2))
			{
				return false;
			}
			return attributeSet.OriginalPartName == attributeSet2.Name;
		}

		private bool IsIdentWithAccessiblityState(IIdent ident)
		{
			// True when any of the three states is set.
			return ident.IdentState.HasAny(IdentStates.IdentOutOfDateWithAProtectedParent | IdentStates.IdentAccessibleFromMasterCopyLibrary | IdentStates.IdentOutOfDateWithAnAccessibleParent);
		}

		private ISwUnit GetContainingUnit(ICoreObject caller)
		{
			// Null when the caller has no unit service; otherwise the unit it belongs to.
			ISplSwUnitCodeElement unitService = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitCodeElement>(caller);
			if (unitService == null)
			{
				return null;
			}
			return unitService.Unit;
		}
	}
}
