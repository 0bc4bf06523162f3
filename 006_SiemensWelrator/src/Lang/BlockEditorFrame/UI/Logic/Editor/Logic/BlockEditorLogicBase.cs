using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.Localization.TextsToolWindow;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.IdentManagerIntegration;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.HelpService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.IdentConsistency;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Printing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Printing;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.EOM.Dlc;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
	/// <summary>
	/// The base for all block logic editors
	/// (contains all stuff common to both SPL-Editor and NWE).
	/// </summary>
	public abstract class BlockEditorLogicBase : ICommandTarget, ICommandTargetServiceProvider, IBlockEditorLogic, IPrintableEditor, IDisposable,
		IViewDomainLogic, IElementFactory, IFlushableContainer, IAccessObjectProvider, System.IServiceProvider, IWorkingContextProvider, IDlc
	{
        /// <summary>
        /// Captures the block's compile time stamp when a block is set, so that
        /// CodeBlockCompileTimeUndone can tell whether an undo has moved the block back to an older
        /// compilation state.
        /// </summary>
        private sealed class UndoState
        {
            private readonly IBlock m_Block;
            private readonly DateTime m_InitialCompileTime;

            /// <summary>
            /// True only when the current compile time is strictly earlier than the captured one;
            /// an unchanged stamp or a later one from a new compilation reports false.
            /// </summary>
            public bool CompileTimeUndone
            {
                get
                {
                    if (m_Block.TimeStamps.CompileTime < m_InitialCompileTime)
                    {
                        return true;
                    }

                    return false;
                }
            }

            public UndoState(IBlock block)
            {
                m_Block = block;
                // Read once here; SetCodeBlock creates a new UndoState for every block, so the
                // baseline resets on each block change.
                m_InitialCompileTime = block.TimeStamps.CompileTime;
            }
        }

		#region class EditorState

		/// <summary>
		/// Holds the closing flag; RegisterCodeBlock publishes this instance as the IEditorState
		/// language service, so components resolving that service see the same flag that
		/// CloseEditorFrame sets.
		/// </summary>
		private sealed class EditorState : IEditorState
		{
			#region IEditorState Members

			public bool IsClosing
			{
				get;
				set;
			} // property EditorState.IsClosing

			#endregion
		} // class EditorState

		#endregion

		#region Values

		/// <summary>
		/// Settings path for the GUI language; OnCodeBlockSet adds the handler under this path and
		/// Dispose removes it, so both uses must stay identical.
		/// </summary>
		private const string c_CurrentGuiLanguagePath = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";

		/// <summary>
		/// Set by Attach; RegisterCodeBlock, IsPrinting and most service loaders dereference it, so
		/// Attach must run before a payload is set.
		/// </summary>
		private IWorkingContext m_WorkingContext;

		/// <summary>
		/// Assigned only by SetCodeBlock, which refuses to overwrite a non-null value;
		/// OnCodeBlockChanged clears it first to allow switching blocks.
		/// </summary>
		private ICodeBlock m_CodeBlock;
        private ObjectId m_CodeBlockId;
		/// <summary>
		/// Created and registered under the flush command id in InitBaseCommands; AddFlushable and
		/// RemoveFlushable use it without a null check, so they need InitBaseCommands to have run.
		/// </summary>
		private Flush m_FlushCommand;
        private IBlockEditorControlBase m_BlockEditorControlBase;

		/// <summary>
		/// Root of all services this logic publishes; SetPayload attaches it to a parent container,
		/// which lookups can fall back to.
		/// </summary>
		private readonly LanguageServiceContainer m_ServiceContainer = new LanguageServiceContainer("BlockLogic");
		private readonly NameProvider m_NameProvider;
		private readonly DisplaySettings m_DisplaySettings = new DisplaySettings();
		/// <summary>
		/// Command targets keyed by command id; Dictionary.Add throws on a duplicate key, so every
		/// registration path either runs once or checks ContainsKey first.
		/// </summary>
		private readonly Dictionary<string, ICommandTarget> m_Commands = new Dictionary<string, ICommandTarget>();
		/// <summary>
		/// Capped wrapper exposed as FeedbackContext and handed to the block; m_FeedbackContext
		/// holds the underlying context, which is kept across block changes for reuse.
		/// </summary>
		private CappedFeedbackContext m_CappedFeedbackContext;
		private IFeedbackContext m_FeedbackContext;
		private IFeedbackContext m_DefaultFeedbackContext;

		private ISettingsService m_SettingsService;

		// The internal mode regarding the compare dialog.
		private EditorMode m_EditorMode;

		private IOnlineManager m_OnlineManager;	// Attention: null reference when code block is not yet set!
		private IOnlineInterlock m_OnlineInterlock;
		private Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ModifyOperandWrapper m_ModifyOperand;
		private Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ForceOperandWrapper m_ForceOperand;
		private IMonitorHandler m_MonitorHandler;
		private IIdentManagerCookie m_IdentManagerCookie;
		private IIdentManagerCookie m_IdentManagerNoEventingCookie;
		/// <summary>
		/// Filled by InquireBlockKind during RegisterCodeBlock; many registration steps branch on
		/// it, so it is only meaningful after the block has been registered.
		/// </summary>
		private BlockKind m_KindOfBlock;
		/// <summary>
		/// Default open mode until RegisterCodeBlock asks the open mode provider;
		/// HandleOpenModeChanged replaces it later.
		/// </summary>
		private IOpenMode m_OpenMode = new OpenEditable();
		private IUndoManager m_UndoManager;
        private IClipboardService m_ClipboardService;
		private readonly EditorState m_EditorState = new EditorState();
        private SubscriptionCollection<int> m_BlockSubscriptions;
        private ISubscription<int> m_BlockInterfaceSubscription;
		private SubscriptionCollection<IIdentManagerCookie> m_IdentSubscriptions;
		private IIdentConsistencyManager m_ConsistencyManager;
		/// <summary>
		/// Nullable, so the first consistency check always differs from the stored value (null
		/// equals neither true nor false) and applies its branch.
		/// </summary>
		private bool? m_LastConsistencyManagerIsConsistentValue;
		private EditorCompareMode m_CompareMode;
		private IIdentClient m_IdentClient;
		private IDisposable m_IdentClientCookie;
		private IUndoState m_PortalUndoState;
		private UndoState m_BlockUndoState;
		/// <summary>
		/// Set after AdaptIdents runs and cleared by DestroyKnowHowRelevantComponents;
		/// CanAdaptIdents returns false while it is set, so idents are adapted once per unprotected
		/// period.
		/// </summary>
		private bool m_IsAdapted;
        private Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.ClipboardHook.ClipboardHook m_ClipboardHook;
        private PropertyPageSelectionFactory m_PropertyPageSelectionFactory;
		private ObjectState m_ObjectState;
		private IMonitoringLoopDebugJobHandler m_MonitoringLoopDebugJobHandler;
		private Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling.CallHandling m_CallHandling;
		private WhenProjectIsSavedAs_UpdateBlockLocation m_UpdateBlockLocation;
		private BlockPropertiesReadonlyState m_BlockPropertiesReadonlyState;

		#endregion values

		#region Events

        public event EventHandler<CodeBlockChangedEventArgs> CodeBlockChanged;
        public event EventHandler<CodeBlockChangingEventArgs> CodeBlockChanging;
        public event EventHandler<BlockEditorLogicStateChangedEventArgs> StateChanged;
        public event EventHandler OpenModeChanged;

		/// <summary>
		/// Raised from HandleOpenModeChanged after every open-mode notification, whether or not the
		/// state actually changed.
		/// </summary>
		private void OnOpenModeChanged(EventArgs e)
		{
			if (OpenModeChanged != null)
			{
				OpenModeChanged(this, e);
			} // if
		} // OnOpenModeChanged

		#endregion

		#region ctor

		/// <summary>
		/// Registers the name provider and the logic itself so that services created from the
		/// container can resolve them. The editor mode is only stored here; OnViewSet applies it
		/// first, because SetEditorMode needs the view's control.
		/// </summary>
		protected BlockEditorLogicBase(NameProvider nameProvider, EditorMode editorMode)
		{
			m_EditorMode = editorMode;
			m_NameProvider = nameProvider;
			m_ServiceContainer.AddService(typeof(NameProvider), m_NameProvider);
			m_ServiceContainer.AddService(typeof(BlockEditorLogicBase), this);
		} // ctor BlockEditorLogicBase

		#endregion

		#region ICommandTarget Members

		/// <summary>
		/// Routes a command in a fixed priority: the view's search/replace helper, then the monitor
		/// value, then the last active child control, and finally the command dictionary through
		/// ExecuteFrameCommand. Without a view only the dictionary is consulted.
		/// </summary>
		public virtual CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			if (BlockEditorControlBase != null)
			{
				if (BlockEditorControlBase.SearchReplaceHelper != null && BlockEditorControlBase.SearchReplaceHelper.IsResponsible(command))
				{
					return BlockEditorControlBase.SearchReplaceHelper.Execute(command);
				} // if

				if (MonitorValue != null && ((ICommandTarget)MonitorValue).IsResponsible(command))
				{
					return ((ICommandTarget)MonitorValue).Execute(command);
				} // if

				// The control must implement IActiveUIControlContainer; otherwise the explicit
				// cast throws InvalidCastException.
				IUIControl activeControl = ((IActiveUIControlContainer)m_BlockEditorControlBase).LastActiveChildUIControl;
				if (activeControl != null)
				{
					var activeTarget = activeControl.Instance as ICommandTarget;
					if (activeTarget != null && activeTarget.IsResponsible(command))
					{
						CommandResult result = activeTarget.Execute(command);
						// The child's result is returned only when it carries the Handled bit; a
						// responsible child that leaves the bit clear lets the command fall
						// through to the dictionary.
						if ((result.ReturnCode & CommandReturnCodes.Handled) != 0)
						{
							return result;
						} // if
					} // if
				} // if
			} // if

			return ExecuteFrameCommand(command);
		} // Execute

		/// <summary>
		/// Uses the same order as Execute but skips the search/replace helper. The child control's
		/// answer is returned as is, even when it is false, instead of falling through.
		/// </summary>
		public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			if (updateUI == null)
			{
				throw new ArgumentNullException("updateUI");
			} // if

			if (BlockEditorControlBase != null)
			{
				if (MonitorValue != null && ((ICommandTarget)MonitorValue).IsResponsible(command))
				{
					return ((ICommandTarget)MonitorValue).UpdateCommandUI(command, updateUI);
				} // if

				IUIControl activeControl = ((IActiveUIControlContainer)BlockEditorControlBase).LastActiveChildUIControl;
				if (activeControl != null)
				{
					var activeTarget = activeControl.Instance as ICommandTarget;
					if (activeTarget != null && activeTarget.IsResponsible(command))
					{
						return activeTarget.UpdateCommandUI(command, updateUI);
					} // if
				} // if
			} // if

			return UpdateCommandUIFrameCommand(command, updateUI);
		} // UpdateCommandUI

		/// <summary>
		/// Returns null, so no macro text is produced for any command routed here.
		/// </summary>
		public virtual string CreateMacro(ICommand command)
		{
			return null;
		} // CreateMacro

		/// <summary>
		/// Checks in a different order from Execute. Without a view or a search/replace helper it
		/// returns the default behaviour at once. Otherwise it asks the monitor value, then the
		/// helper's CheckUndoBehavior, then the active child, then the dictionary, with the default
		/// behaviour as the last resort.
		/// </summary>
		public virtual TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			if (BlockEditorControlBase == null || BlockEditorControlBase.SearchReplaceHelper == null)
			{
				return default(TargetUndoBehavior);
			} // if

			if (MonitorValue != null && ((ICommandTarget)MonitorValue).IsResponsible(command))
			{
				return ((ICommandTarget)MonitorValue).GetUndoBehavior(command);
			} // if

			TargetUndoBehavior undoBehavior;
			if (BlockEditorControlBase.SearchReplaceHelper.CheckUndoBehavior(command, out undoBehavior))
			{
				return undoBehavior;
			} // if

			IUIControl activeControl = ((IActiveUIControlContainer)m_BlockEditorControlBase).LastActiveChildUIControl;
			if (activeControl != null)
			{
				var activeTarget = activeControl.Instance as ICommandTarget;
				if (activeTarget != null && activeTarget.IsResponsible(command))
				{
					return activeTarget.GetUndoBehavior(command);
				} // if
			} // if

			ICommandTarget commandTarget;
			if (!m_Commands.TryGetValue(command.CommandID, out commandTarget))
			{
				return default(TargetUndoBehavior);
			} // if

			return commandTarget.GetUndoBehavior(command);
		} // GetUndoBehavior

		/// <summary>
		/// True as soon as any target in the Execute chain claims the command; for the dictionary,
		/// there must be an entry for the command id and that entry's own IsResponsible must also
		/// agree.
		/// </summary>
		public virtual bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			if (BlockEditorControlBase != null)
			{
				if (BlockEditorControlBase.SearchReplaceHelper != null && BlockEditorControlBase.SearchReplaceHelper.IsResponsible(command))
				{
					return true;
				} // if

				if (MonitorValue != null && ((ICommandTarget)MonitorValue).IsResponsible(command))
				{
					return true;
				} // if

				IUIControl activeControl = ((IActiveUIControlContainer)BlockEditorControlBase).LastActiveChildUIControl;
				if (activeControl != null)
				{
					var activeTarget = activeControl.Instance as ICommandTarget;
					if (activeTarget != null && activeTarget.IsResponsible(command))
					{
						return true;
					} // if
				} // if
			} // if

			ICommandTarget commandTarget;
			return m_Commands.TryGetValue(command.CommandID, out commandTarget) && commandTarget.IsResponsible(command);
		} // IsResponsible

		/// <summary>
		/// Fills the three texts from the first responsible target, in the order search/replace
		/// helper, monitor value, active child, dictionary entry; if none responds, all three are
		/// set to null.
		/// </summary>
		public virtual void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			if (BlockEditorControlBase.SearchReplaceHelper.IsResponsible(command))
			{
				BlockEditorControlBase.SearchReplaceHelper.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
				return;
			} // if

			if (MonitorValue != null && ((ICommandTarget)MonitorValue).IsResponsible(command))
			{
				((ICommandTarget)MonitorValue).GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
				return;
			} // if

			if (m_BlockEditorControlBase != null)
			{
				var activeTarget = ((IActiveUIControlContainer)m_BlockEditorControlBase).LastActiveChildUIControl?.Instance as ICommandTarget;
				if (activeTarget != null && activeTarget.IsResponsible(command))
				{
					activeTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
					return;
				} // if
			} // if

			ICommandTarget commandTarget;
			if (m_Commands.TryGetValue(command.CommandID, out commandTarget))
			{
				commandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
				return;
			} // if

			simpleDescription = null;
			detailedDescription = null;
			tooltipText = null;
		} // GetDescription

		/// <summary>
		/// Returns null when no command is given. A dictionary entry for the command id wins; if
		/// that entry is not an ICommandTargetServiceProvider, the result is null without asking
		/// the active child control. Only commands missing from the dictionary reach the child.
		/// </summary>
		public T GetService<T>(ICommand command = null) where T : class
		{
			if (command == null)
			{
				return null;
			} // if

			ICommandTarget commandTarget;
			if (m_Commands.TryGetValue(command.CommandID, out commandTarget))
			{
				var commandServiceProvider = commandTarget as ICommandTargetServiceProvider;
				if (commandServiceProvider == null)
				{
					return null;
				} // if

				return commandServiceProvider.GetService<T>(command);
			} // if

			if (m_BlockEditorControlBase != null)
			{
				var controlServiceProvider = ((IActiveUIControlContainer)m_BlockEditorControlBase).LastActiveChildUIControl?.Instance as ICommandTargetServiceProvider;
				if (controlServiceProvider == null)
				{
					return null;
				} // if

				return controlServiceProvider.GetService<T>(command);
			} // if

			return null;
		} // GetService

		/// <summary>
		/// An unknown command id yields a result with default return codes; that result lacks the
		/// Handled bit and so reads as not handled.
		/// </summary>
		protected virtual CommandResult ExecuteFrameCommand(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			ICommandTarget commandTarget;
			if (!m_Commands.TryGetValue(command.CommandID, out commandTarget))
			{
				return new CommandResult(default(CommandReturnCodes));
			} // if

			return commandTarget.Execute(command);
		} // ExecuteFrameCommand

		protected virtual bool UpdateCommandUIFrameCommand(ICommand command, ICommandUIUpdate updateUI)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			} // if

			if (updateUI == null)
			{
				throw new ArgumentNullException("updateUI");
			} // if

			ICommandTarget commandTarget;
			// False for unknown command ids; otherwise the registered target decides.
			return m_Commands.TryGetValue(command.CommandID, out commandTarget) && commandTarget.UpdateCommandUI(command, updateUI);
		} // UpdateCommandUIFrameCommand

		#endregion ICommandTarget Members

		#region SetDirty

		/// <summary>
		/// Marks the block as needing a flush. If program status is running and the relevance is
		/// BilblockRelevant or MemberChangesWithSideEffectOnInstances, this first stops program
		/// status, resets the cycle-time violation override, re-arms automatic program status and
		/// flushes the contents. Nothing is marked during undo or while the undo manager forbids
		/// model changes.
		/// </summary>
		public void SetDirty(TimestampRelevance timestampRelevance)
		{
			if (OnlineManager != null)
			{
				if (OnlineManager.IsProgramStatusRunning)
				{
					if (timestampRelevance == TimestampRelevance.BilblockRelevant ||
                        timestampRelevance == TimestampRelevance.MemberChangesWithSideEffectOnInstances)
					{
						OnlineManager.StopProgramStatus(ProgramStatusChangedReason.CheckSyntacticCorrectness);
						OnlineManager.ResetIgnorePossibleCycleTimeViolation();
                        OnlineManager.ActivateAutomaticProgramStatus();
						FlushContents();
					} // if
				} // if
			} // if

			if (DuringUndo)
			{
				return;
			}

            // Reading UndoManager loads the undo manager on first use, so this check can trigger a
            // service load.
            if (UndoManager != null && UndoManager.ModelChangesAllowed == false)
			{
				return;
			}

			IBlock block = m_CodeBlock as IBlock;
			// The flush flag is set only once: a second call while the flag is pending, or any
			// call while the block compiles, leaves the first relevance in place.
			if (block.FlushFlag == false && m_CodeBlock.IsCompiling == false)
			{
				block.SetFlushFlag(timestampRelevance);
			}
		} // SetDirty

		#endregion SetDirty

		#region OnCodeBlockSet

		/// <summary>
		/// RegisterCodeBlock runs for every block, but the display settings, the settings handler
		/// and the language services below are set up only for the first block. After a block
		/// change, the existing registrations stay in place.
		/// </summary>
		public virtual void OnCodeBlockSet(bool initial)
		{
			if (initial)
			{
				// Needs m_SettingsService, which PostAttach loads, so PostAttach must run before
				// the first SetPayload.
				DisplaySettings.Initialize(m_SettingsService);
			}
			RegisterCodeBlock();

			if (initial == false)
			{
				return;
			}

			// Seeds the IecCheck display setting from the block attribute;
			// BlockChangedNotificationHandler keeps it in step when ConfiguredFlags changes.
			DisplaySettings["IecCheck"] = m_CodeBlock.GetBlockAttribute(BlockAttribute.IecwCheck);

            m_SettingsService.AddSettingChangedEventHandler(c_CurrentGuiLanguagePath, OnCurrentGuiLanguageChange);

            // Provide settings to standard APIs (e.g. Intellisense)
			LanguageServiceContainer.AddService(typeof(ISettingsService), m_SettingsService);

            LanguageServiceContainer.AddService(typeof(IDisplaySettings), DisplaySettings);

            // Created with the block and feedback context current at the first registration;
            // Dispose disposes it.
            m_CallHandling = new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling.CallHandling(m_WorkingContext, FeedbackContext, CodeBlock, new Siemens.Welrator.Lang.BlockEditorFrame.UI.Services.CallHandling.CallBlockDialogCreator());
			LanguageServiceContainer.AddService(typeof(ICallHandling), (container, name) => { return m_CallHandling; });

			// Registered as factory delegates, so the help provider and the new symbol dialog
			// support are built through the delegate when the service is requested, not here.
			LanguageServiceContainer.AddService(typeof (IHelpDataProvider), (container, name) => new HelpService (LanguageServiceContainer));

			LanguageServiceContainer.AddService(typeof (INewSymbolDialogSupport), (container, name) => { return CreateNewSymbolDialogSupport(); });
        } // OnCodeBlockSet

		/// <summary>
		/// Loads the new symbol service by its DLC id and combines it with the current block and a
		/// form factory bound to the editor control.
		/// </summary>
		private INewSymbolDialogSupport CreateNewSymbolDialogSupport()
		{
			var newSymbolService = m_WorkingContext.DlcManager.LoadByDlcId<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.NewSymbolService>(BlockEditorFrameDlcIds.NewSymbolService);

			return new NewSymbolDialogSupport(newSymbolService, CodeBlock, new NewSymbolDialogFormFactory(BlockEditorControlBase, m_WorkingContext));
		} // CreateNewSymbolDialogSupport

		#endregion

		#region OnViewSet

		/// <summary>
		/// Provide a reference to the corresponding BlockEditorControlBase.
		/// </summary>
		public virtual void OnViewSet(IView view)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			} // if

			// The view's control must be an IBlockEditorControlBase, or the cast throws. It is
			// stored before SetEditorMode runs, because SetEditorMode refuses to run without it.
			m_BlockEditorControlBase = (IBlockEditorControlBase)view.Control;

			SetEditorMode(EditorMode);
		} // OnViewSet

		#endregion OnViewSet

		#region InitializationFinished

		/// <summary>
		///   IBlockEditorLogic.InitializationFinished()
		/// </summary>
		public virtual void InitializationFinished()
		{
            // Starts observing the ident client when the block interface provides one; Dispose
            // disposes the returned cookie.
            if (IdentClient != null)
            {
                m_IdentClientCookie = IdentClient.Observe(this);
            }

            // Until this runs, m_PortalUndoState is null and DuringUndo reports false.
            m_PortalUndoState = LanguageServiceProviderExtensions.GetLanguageService<IUndoState>(LanguageServiceContainer);
		} // InitializationFinished

        #endregion InitializationFinished

		#region CodeBlock changes

		/// <summary>
		/// The event fires while the old block is still registered, so listeners can still reach it
		/// before its services and subscriptions are removed.
		/// </summary>
		protected internal virtual void OnCodeBlockChanging()
		{
			FireCodeBlockChanging();
			UnregisterCodeBlock();
		} // OnCodeBlockChanging

		/// <summary>
		/// Clears m_CodeBlock, because SetCodeBlock throws if a block is already set. It then
		/// re-registers with initial false, raises CodeBlockChanged with the old block before the
		/// new one, and finally sends an EditObject command for the new block.
		/// </summary>
		protected internal virtual void OnCodeBlockChanged(ICoreObject newCodeBlock, ICoreObject oldCodeBlock)
		{
			m_CodeBlock = null;
			SetCodeBlock(newCodeBlock, false);
			FireCodeBlockChanged(oldCodeBlock, newCodeBlock);
			VerifyKnowHowProtection();
		} // OnCodeBlockChanged

		/// <summary>
		/// The base editor asks for the editor to be closed and reopened.
		/// </summary>
		protected virtual RollbackStrategy GetRollbackStrategy()
		{
			return RollbackStrategy.CloseReopen;
		} // GetRollbackStrategy

		#endregion CodeBlock changes

		#region FlushContents

		/// <summary>
		/// Forces editor to flush all its control's contents to underlying business logic.
		/// </summary>
		public void FlushContents()
		{
			// Does nothing before InitBaseCommands has created the flush command, or after Dispose
			// has cleared it.
			if (m_FlushCommand != null)
			{
				m_FlushCommand.FlushDirectly();
			}
		}

		/// <summary>
		/// Adds editor's control to the "Flushables" which correspond to controls that need to flush its contents when
		/// using the "Flush" Command.
		/// </summary>
		/// <param name="flushable">IFushable object to add.</param>
		public void AddFlushable(IFlushable flushable)
		{
			m_FlushCommand.AddFlushable(flushable);
		}

		/// <summary>
		/// Removes editor's control from the "Flushables" which correspond to controls that need to flush its contents when
		/// using the "Flush" Command.
		/// </summary>
		/// <param name="flushable">IFushable object to remove.</param>
		public void RemoveFlushable(IFlushable flushable)
		{
			m_FlushCommand.RemoveFlushable(flushable);
		}

		#endregion FlushContents

		#region UpdateReadOnly

		/// <summary>
		/// Updates ReadOnly dependent GUI controls.
		/// </summary>
		public void UpdateReadOnly()
		{
			// The ReadOnly display setting comes from the current open mode, so this must run
			// after m_OpenMode changes.
			DisplaySettings["ReadOnly"] = ReadOnly;
			UpdateFindReplaceConnector();
		}

		#endregion

		#region UpdateKnowHowProtected

        /// <summary>
        /// Updates knowhow protection.
        /// </summary>
        protected void UpdateKnowHowProtected()
        {
            DisplaySettings["KnowHowProtected"] = IsCurrentBlockKnowHowProtected();
        }

        #endregion

		#region CreateFeedbackContext - public method

        /// <summary>
		/// Creates a user defined feedback context and assigns it to a user defined feedback service. If no service is given, the default context is returned.
		/// </summary>
		public IFeedbackContext CreateFeedbackContext(string contextName = null)
		{
		    // Resource key used as the context name when the caller passes null or an empty
		    // string.
		    if (string.IsNullOrEmpty(contextName))
			{
				contextName = "CompareResultToolWindowTitle";
			}

			// Walks up to the topmost working context, the same walk as GetTopMostWorkingContext,
			// because the feedback service is loaded from there.
			var parentWorkingContext = (m_WorkingContext.ParentWorkingContext == null) ? m_WorkingContext : m_WorkingContext.ParentWorkingContext;
			while (parentWorkingContext.ParentWorkingContext != null)
			{
				parentWorkingContext = parentWorkingContext.ParentWorkingContext;
			}
			var feedbackService = (IFeedbackService)parentWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");

			// init shared feedback context
			if (feedbackService != null)
			{
				// The context is created under the block name, then renamed to the localized text
				// that contextName looks up in GeneralResources; the method returns null when the
				// feedback service cannot be loaded.
				var feedbackContext = feedbackService.CreateFeedbackContext(CodeBlock.Name);
				feedbackContext.Name = new MultiLanguageString(contextName, typeof(GeneralResources)).ToString();
				feedbackContext.InitActiveMessageList();
				feedbackContext.SetShallAddToMessageList(false);
				return feedbackContext;
			}
			return null;
		} // CreateFeedbackContext

        #endregion

		#region Read-Only state of block properties

		/// <summary>
		/// Forwards to the per-block state object, which ignores a Set when already set and a Reset
		/// when not set, so repeated calls change nothing. A block must be set, because
		/// SetCodeBlock creates that object.
		/// </summary>
		public void SetBlockPropertiesReadOnly(bool readOnly)
		{
            if (readOnly)
			{
				m_BlockPropertiesReadonlyState.Set();
			}
			else
			{
				m_BlockPropertiesReadonlyState.Reset();
			}
		} // SetBlockPropertiesReadOnly

        #endregion

		#region Ident Adaption

		/// <summary>
		/// Perform an adaption of the block, if criteria are fullfilled, but don't perform the adaption directly.
		/// </summary>
		public bool CanAdaptIdents(bool duringAbort = false)
		{
			if (duringAbort)
			{
				return false;	// The adaption during abort must be handled via Flush
			}

			if (DuringUndo)
			{
				return false;
			}

			if (IsPrinting)
			{
				return false;
			}

			if (m_IsAdapted)
			{
				return false;
			}

            if( IsCurrentBlockKnowHowProtected() )
			{
				return false;
			}

			if (KindOfBlock != BlockKind.OfflineProject)
			{
				return false;
			}

            return true;
		}

		/// <summary>
		/// Synchronize symbols including comments with symbol table.
		/// </summary>
		public void AdaptIdents()
		{
			// Both the adaption session and the view-frame detour are optional; a using statement
			// over null simply skips disposal.
			IEditorAdaptionSession editorAdaptionSession = LanguageServiceContainer.GetLanguageService<IEditorAdaptionSession> ();

			using( editorAdaptionSession == null ? null : editorAdaptionSession.Start() )
			{
				IActiveViewFrameDetourFactory activeViewFrameDetourFactory = LanguageServiceContainer.GetLanguageService<IActiveViewFrameDetourFactory>();

				using ( activeViewFrameDetourFactory == null ? null : activeViewFrameDetourFactory.Create() )
				{
					ICommandProcessor commandProcessor = (ICommandProcessor)m_WorkingContext.DlcManager.Load(DlcIds.Platform.CommonServices.CommandProcessor);
					// Executes the CheckAndAdaptIdents command with this logic as target;
					// InitBaseCommands registers a handler for that id. m_IsAdapted is set
					// afterwards, so CanAdaptIdents blocks a repeat.
					ICommand command = commandProcessor.CreateCommand("IECPL.BlockEditorFrame.CheckAndAdaptIdents", null, null, this);
					command.WorkingContext = WorkingContext;
					commandProcessor.Execute(command);
					m_IsAdapted = true;
				}
			}
		}

		#endregion

		#region IBlockEditorLogic member

		/// <summary>
		/// Accepts an IEditorPayload, whose container becomes the parent and also gets this logic
		/// registered, or a bare ICoreObject, for which a parent container is created from the
		/// block. Any other payload leaves the core object null, and SetCodeBlock then throws.
		/// </summary>
		public virtual void SetPayload(object payload)
		{
			ICoreObject coreCodeBlock = payload as ICoreObject;

			if (payload is IEditorPayload edPayload)
			{
                ILanguageServiceContainer container = edPayload.ServiceContainer;
                container.AddService(typeof(BlockEditorLogicBase), this);
                m_ServiceContainer.ParentServiceContainer = container;
				coreCodeBlock = edPayload.CoreObject;
			}
			else if (coreCodeBlock != null)
			{
				// The block editors must be able to handle a payload of type IBlockBase (instead of EditorPayload) because
				// this is used to open an editor via the properties dialog of the PLC block.
				// In this case we have no language service container that can be registered as a parent => We create a new one.
				m_ServiceContainer.ParentServiceContainer = BlockLogicLanguageServiceContainer.Create(coreCodeBlock);
			}

			SetCodeBlock(coreCodeBlock, true);
		} // SetPayload

		/// <summary>
		/// A null view is ignored here, while OnViewSet itself throws on null.
		/// </summary>
		public void SetView(IView view)
		{
			if (view != null)
			{
				OnViewSet(view);
			}
		}

        /// <summary>
        /// Update Property Page Selection of the IBlockEditorControlBase.
        /// </summary>
        public void UpdatePropertyPageSelection()
        {
            m_BlockEditorControlBase?.UpdatePropertyPageSelection();
        }

		#endregion

		#region Compare Mode

		public EditorMode EditorMode
		{
			get
			{
				return m_EditorMode;
			}
			// Goes through SetEditorMode, so assigning throws until the view is set.
			set
			{
				SetEditorMode(value);
			}
		}

		public abstract void ClearCompareData();

		/// <summary>
		/// Hook that the CompareMode setter calls only when the value actually changes.
		/// </summary>
		protected virtual void OnCompareModeChanged()
		{
		} // OnCompareModeChanged

		#endregion

		#region Have edit override possibility?

		public virtual bool DisplaySettingsEnabled
		{
			get
			{
				// Display-Settings (IecCheck, Symsoft, SPL, ST, etc) can be
				//  - be modified: offline
				//  - not be modified: online
				return ! ReadOnly;
			}
		}

		#endregion

		#region Normal or Compare-Mode, and correcponding command pool

		/// <summary>
		/// Sets the current editor mode and initializes the corresponding command pool.
		/// </summary>
		/// <param name="editorMode">the editor mode</param>
		public virtual void SetEditorMode(EditorMode editorMode)
		{
			if (BlockEditorControlBase == null)
			{
				throw new InvalidOperationException ("BlockEditorControlBase must be set before setting the EditorMode.");
			}

			m_EditorMode = editorMode;

			switch (editorMode)
			{
				case EditorMode.Normal:
					{
						BlockEditorControlBase.DrawSettings.SetEditorMode(editorMode);
						bool checkInvalidState = false;

						// Compares string forms: a stored boolean false prints as "False", which
						// matches false.ToString with the invariant culture. A stored true or any
						// other value leaves the setting unchanged and registers nothing.
						if (DisplaySettings["AllowParameterHiding"].ToString() == false.ToString(CultureInfo.InvariantCulture))
						{
							DisplaySettings["AllowParameterHiding"] = true;
							checkInvalidState = true;
						}

                        // The ContainsKey check is needed because SetEditorMode can run many
                        // times, and Dictionary.Add would throw on the second registration.
                        if (checkInvalidState && ! m_Commands.ContainsKey ("IECPL.BlockEditorFrame.DisplaySettingChange"))
						{
							m_Commands.Add("IECPL.BlockEditorFrame.DisplaySettingChange", new DisplaySettingChange(this));
						}
					} // case EditorMode.Normal
					break;

				case EditorMode.CompareSource:
					{
						BlockEditorControlBase.DrawSettings.SetEditorMode(editorMode);

						BlockEditorControlBase.ActivateCompareResultToolWindow();

						DisplaySettings["OperandRepresentation"] = OperandRepresentationValues.Symbol;
						DisplaySettings["AllowParameterHiding"] = false;

						if (! m_Commands.ContainsKey ("IECPL.BlockEditorFrame.DisplaySettingChange"))
						{
							m_Commands.Add ("IECPL.BlockEditorFrame.DisplaySettingChange", new DisplaySettingChange (this));
						} // if
					} // case EditorMode.CompareSource
					break;

				case EditorMode.CompareTarget:
					{
                        BlockEditorControlBase.DrawSettings.SetEditorMode(editorMode);

                        DisplaySettings["OperandRepresentation"] = OperandRepresentationValues.Symbol;
						DisplaySettings["AllowParameterHiding"] = false;

                        if (! m_Commands.ContainsKey ("IECPL.BlockEditorFrame.DisplaySettingChange"))
						{
							m_Commands.Add ("IECPL.BlockEditorFrame.DisplaySettingChange", new DisplaySettingChange (this));
						} // if
					} // case EditorMode.CompareTarget
					break;

				default:
					throw new InvalidOperationException(string.Format("Not supported EditorMode {0}.", editorMode));
			} // switch (editorMode)

			UpdateFindReplaceConnector();

			BlockEditorControlBase.UpdateEditorTitle ();
		} // SetEditorMode

		#endregion

		#region Laguage Services

		public ILanguageServiceContainer LanguageServiceContainer
		{
			get { return m_ServiceContainer; }
		}

		#endregion

		#region NameProvider

		public NameProvider NameProvider
		{
			get
			{
				return m_NameProvider;
			}
		}

		#endregion

		#region IBlockEditorLogic member

		/// <summary>
		/// A non-null collection means ident notifications are active; RegisterIdentNotifications
		/// uses it as its guard against subscribing twice.
		/// </summary>
		protected SubscriptionCollection<IIdentManagerCookie> IdentSubscriptions
		{
			get
			{
				return m_IdentSubscriptions;
			}
			set
			{
				m_IdentSubscriptions = value;
			}
		}

		protected ISplEditorNotificationArranger SplNotificationArranger
		{
			get
			{
				// Resolved from the working context on every access rather than cached.
				return WorkingContext.DlcResolver.Get<ISplEditorNotificationArranger>();
			}
		}

		/// <summary>
		/// False for BRIVOBEX and STL blocks. Requires a block.
		/// </summary>
		public bool CorrectScrollPositionAfterStatusChanged
		{
			get
			{
				ProgrammingLanguage language = CodeBlock.Language;
				return language != ProgrammingLanguage.BRIVOBEX && language != ProgrammingLanguage.STL;
			}
		}

		public IOpenMode OpenMode
		{
			get { return m_OpenMode; }
		}

		public IFeatureSetProvider FeatureSetProvider
		{
			// Null while no block is set.
			get { return m_CodeBlock?.PLC.FeatureSetProvider; }
		}

		public IIdentManager IdentManager
		{
			// Null when no block is set or when its ident manager does not implement
			// IIdentManager.
			get { return m_CodeBlock?.IdentManager as IIdentManager; }
		}

		public IBlockEditorControlBase BlockEditorControlBase
		{
			get { return m_BlockEditorControlBase; }
		}

		public ICodeBlock CodeBlock
		{
			get { return m_CodeBlock; }
		}

		// ComparerElementFactory
		public IElementFactory ComparerElementFactory
		{
			get
			{
				// This logic implements IElementFactory itself, so compare code reads elements
				// through GetElementsEnumerator.
				return this;
			} // get
		} // ComparerElementFactory

        public IIECPLObject IecplObject
        {
            get { return m_CodeBlock; }
        }

		public IOnlineManager OnlineManager
		{
			get
			{
				return m_OnlineManager;
			}
		}

		public IOnlineInterlock OnlineInterlock
		{
			get
			{
				return m_OnlineInterlock;
			}
		}
		public IFeedbackContext FeedbackContext
		{
			// Null until RegisterFeedbackService runs. It is also null when a reused parent block
			// context is not a CappedFeedbackContext.
			get { return m_CappedFeedbackContext; }
		}

		protected IFeedbackContext FeedbackContextOriginal
		{
			get { return m_FeedbackContext; }
		}

		public IFeedbackContext DefaultFeedbackContext
		{
			get { return m_DefaultFeedbackContext; }
		}

		public DisplaySettings DisplaySettings
		{
			get { return m_DisplaySettings; }
		}

		public IEditorClipboardHook ClipboardHook
		{
			get { return m_ClipboardHook; }
		}

        public bool ReadOnly
		{
			get
			{
				// True for both the ReadOnly and the Protected open mode, so a know-how protected
				// block is read-only as well.
				return (m_OpenMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.ReadOnly) || (m_OpenMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Protected);
			}
		}

		public ISettingsService SettingsService
		{
			get { return m_SettingsService; }
			protected set { m_SettingsService = value; }
		}

		public bool CodeBlockCompileTimeUndone
		{
			get
			{
				// False while no block has been set.
				if (m_BlockUndoState == null)
				{
					return false;
				} // if

				return m_BlockUndoState.CompileTimeUndone;
			}
		} // CodeBlockCompileTimeUndone

		public BlockKind KindOfBlock
		{
			get { return m_KindOfBlock; }
		}

		public ICommandTarget CommandTarget
		{
			get { return this; }
		}

        public bool IsPrinting
        {
            get
            {
                // Any working context that is not a view context counts as printing; before Attach
                // the property throws.
                if( m_WorkingContext == null )
                {
                    throw new InvalidOperationException ("WorkingContext is not set yet.");
                }
                return !m_WorkingContext.IsViewContext;
            } // get
        } // IsPrinting

        public EditorCompareMode CompareMode
		{
			get { return m_CompareMode; }
			set
			{
				// Setting the current value again does not call OnCompareModeChanged.
				if( m_CompareMode == value )
				{
					return;
				} // if

				m_CompareMode = value;

                OnCompareModeChanged();
            } // set
		} // CompareMode

		/// <summary>
		/// Lets derived editors add their own command targets next to those from InitBaseCommands.
		/// </summary>
		protected internal Dictionary<string, ICommandTarget> Commands
		{
			get { return m_Commands; }
		}

		/// <summary>
		/// Public interface to access the service to handle undo and redo.
		/// </summary>
		internal IUndoManager UndoManager
		{
			get
			{
                // Loaded from the DLC manager through LazyValue.Get, with m_UndoManager as the
                // backing field; this needs the working context.
                return LazyValue.Get(ref m_UndoManager,
                    () => m_WorkingContext.DlcManager.Load (DlcIds.Platform.CommonServices.UndoManager) as IUndoManager);
			}
		}

		public IClipboardService ClipboardService
		{
			get
			{
				// Loaded the same way as UndoManager, through LazyValue.Get with its own field.
				return LazyValue.Get( ref m_ClipboardService, () => 
					(IClipboardService)m_WorkingContext.DlcManager.Load( DlcIds.Platform.CommonServices.ClipboardService ) );
			}
		}

		public bool DuringUndo
		{
			get
			{
				// Null until InitializationFinished fetches the undo state service.
				if (m_PortalUndoState == null)
				{
					return false;
				} // if

				return m_PortalUndoState.DuringUndo;
			} // get
		} // DuringUndo

		public bool IsClosing
		{
			get
			{
				return m_EditorState.IsClosing;
			}
			set
			{
				m_EditorState.IsClosing = value;
			}
		} // IsClosing

        /// <summary>
        /// RegisterCodeBlock creates it only when not printing, and UnregisterNotificationMediator
        /// clears it; the subscription methods dereference it.
        /// </summary>
        public INotificationMediator NotificationMediator { get; private set; }

		public virtual string FindUsageCommandID
		{
			get
			{
				return "IECPL.BlockEditorFrame.InternalUsage";
			}
		}

        /// <summary>
        /// The virtual also used to register Ident Notifications
        /// </summary>
        protected virtual bool DisableIdentNotifications
        {
            // Derived editors return true to skip all ident subscriptions in
            // RegisterIdentNotifications.
            get
            {
                return false;
            }
        }

        #endregion member

        #region Properties

		/// <summary>
        /// Gives access to the IdentClient (can return null)
        /// </summary>
        internal IIdentClient IdentClient
        {
            get
            {
                if (m_CodeBlock == null)
                {
                    return null;
                }

                // Resolved from the block interface acting as an IServiceProvider; null when that
                // interface offers no IIdentClient.
                return LazyValue.Get(ref m_IdentClient,
                                        () => ((System.IServiceProvider)m_CodeBlock.BlockInterface).GetService(typeof(IIdentClient)) as IIdentClient);
            }
        }

		#region State

		private BlockEditorLogicState m_State;

		public BlockEditorLogicState State
		{
			get { return m_State; }
			// StateChanged is raised with the old and the new state only when the value differs,
			// so assigning the same state raises nothing.
			set
			{
				var oldState = m_State;
				var newState = value;

				if (newState == oldState)
				{
					return; // No change nescessary.
				} // if

				m_State = newState;

				var stateChanged = StateChanged;
				if (stateChanged != null)
				{
					stateChanged(this, new BlockEditorLogicStateChangedEventArgs(oldState, newState));
				} // if
			}
		} // property State

		#endregion State

		#region scaling state

		public bool ScalingRestored
		{
            get; set;
        } // ScalingRestored

		#endregion scaling state

		public bool IsNetworkDragged
		{
            get; set;
        }

		/// <summary>
		/// RegisterCodeBlock reads this once and stores the result as a service value, so later
		/// changes in an override are not re-published.
		/// </summary>
		protected virtual bool IsInCompareMode
		{
			get
			{
				return false;
			}
		}

		#region MonitorValue

		/// <summary>
		/// When set and responsible for a command, it handles that command before the active child
		/// control.
		/// </summary>
		public IMonitoringStructureProxy MonitorValue { get; set; }

		#endregion

		#endregion properties

		#region Methods

		#region IElementFactory Members

		IBlock IElementFactory.Block
		{
			get
			{
				return m_CodeBlock;
			} // get
		} // Block

		/// <summary>
		/// The base has no compare synchronisation: the getter returns null and the setter discards
		/// its value.
		/// </summary>
		public virtual ICompareSync CompareSync
		{
			get
			{
				return null;
			} // get

			set
			{
			} // set
		} // CompareSync

		/// <summary>
		/// Delegates to the derived editor's element enumeration for the given compile unit.
		/// </summary>
		IEnumerable IElementFactory.GetElements(ICompileUnit compileUnit)
		{
			return GetElementsEnumerator(compileUnit);
		} // GetElements

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		} // Dispose

		/// <summary>
		/// The Disposed check makes repeated calls do nothing. Teardown stops program status and
		/// resets the block property read-only state. It drops the ident client observation, the
		/// notification mediator and the settings handler, and disposes call handling and display
		/// settings. It then detaches the block location updater and unregisters the block. Finally
		/// it disposes every command that implements IDisposable and clears the dictionary.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (m_ObjectState == ObjectState.Disposed)
			{
				return;
			} // if

			m_ObjectState = ObjectState.Disposing;

			if (disposing)
			{
				if (OnlineManager != null && OnlineManager.IsProgramStatusRunning)
				{
					StopProgramStatus();
				} // if

				m_BlockPropertiesReadonlyState?.Dispose();
				m_BlockPropertiesReadonlyState = null;

				if (m_IdentClientCookie != null)
				{
					m_IdentClientCookie.Dispose();
					m_IdentClientCookie = null;
				} // if

				// Unregistered here, before UnregisterCodeBlock; the later call inside
				// UnregisterCodeBlock returns early because NotificationMediator is already null.
				UnregisterNotificationMediator();

				if (m_SettingsService != null)
				{
					m_SettingsService.RemoveSettingChangedEventHandler(c_CurrentGuiLanguagePath, OnCurrentGuiLanguageChange);
				} // if

				if (m_CallHandling != null)
				{
					m_CallHandling.Dispose();
				} // if

				if (m_DisplaySettings != null)
				{
					m_DisplaySettings.Dispose();
				} // if

				m_PortalUndoState = null;
				m_BlockUndoState = null;

				m_UpdateBlockLocation?.Detach();

				if (m_CodeBlock != null)
				{
					UnregisterCodeBlock();
				} // if

				foreach (IDisposable disposableCommand in m_Commands.Values.OfType<IDisposable>())
				{
					disposableCommand.Dispose();
				} // foreach

				m_Commands.Clear();
				m_BlockEditorControlBase = null;
				m_FlushCommand = null;
			} // if

			m_ObjectState = ObjectState.Disposed;
		} // Dispose

		#endregion

		#region IAccessObjectProvider, IServiceProvider Members

		ICoreObject[] IAccessObjectProvider.GetAccessObjects()
		{
			// Returns an empty array when no block is set; otherwise the array holds only the
			// block's core object.
			var accessObjects = new List<ICoreObject>();
			if (m_CodeBlock != null)
			{
				accessObjects.Add(m_CodeBlock.CoreObject);
			} // if

			return accessObjects.ToArray();
		} // GetAccessObjects

		object System.IServiceProvider.GetService(Type serviceType)
		{
			// Only IAccessObjectProvider is served; every other type yields null.
			if (serviceType == typeof(IAccessObjectProvider))
			{
				return this;
			} // if

			return null;
		} // GetService

		#endregion

        #region Utility methods

		/// <summary>
		/// Every block logic must provide a way to get its data printable.
		/// </summary>
		/// <param name="selection">selected elements or all elements?</param>
		/// <returns>printable type</returns>
		public abstract object GetPrintData(bool selection);

		/// <summary>
		/// Derived editors yield the elements of one compile unit for IElementFactory.GetElements.
		/// </summary>
		protected abstract IEnumerable GetElementsEnumerator(ICompileUnit compileUnit);

		/// <summary>
		/// InitBaseCommands passes this as a callback to the print command handler; the base does
		/// nothing here.
		/// </summary>
		protected virtual void PreparePrint()
		{
		} // PreparePrint

		protected virtual ICompileUnitCollection GetCompileUnits()
		{
			// Null for know-how protected blocks, so callers must expect no compile units.
			if (!IsCurrentBlockKnowHowProtected())
			{
				return CodeBlock.CompileUnits;
			} // if

			return null;
		} // GetCompileUnits

		#endregion

		#region Virtual notification methods

		/// <summary>
		/// The read-only state is refreshed first. A protected block gets its know-how dependent
		/// components torn down, which also clears m_IsAdapted. An unprotected block gets them
		/// rebuilt and is adapted if CanAdaptIdents allows it.
		/// </summary>
		protected virtual void OnKnowHowChanged(bool duringAbort)
		{
			UpdateReadOnly();

			if (IsCurrentBlockKnowHowProtected())
			{
				DestroyKnowHowRelevantComponents();
				return;
			} // if

			CreateKnowHowRelevantComponents();

			if (CanAdaptIdents(duringAbort))
			{
				AdaptIdents();
			} // if
		} // OnKnowHowChanged

		/// <summary>
		/// BlockInterfaceChangedNotificationHandler calls this once per changed interface member;
		/// the base re-arms automatic program status.
		/// </summary>
		protected virtual void OnBlockInterfaceChanged(INotificationProxyItem notificationProxyItem, Automation.ObjectFrame.Notification.NotificationType notificationType)
		{
			ActivateAutomaticProgramStatus();
		} // OnBlockInterfaceChanged

		protected virtual void ActivateAutomaticProgramStatus()
		{
			// Acts only when the editor is online and program status is already running.
			if (m_OnlineManager.IsOnline && m_OnlineManager.IsProgramStatusRunning)
			{
				m_OnlineManager.ActivateAutomaticProgramStatus();
			} // if
		} // ActivateAutomaticProgramStatus

		protected virtual void OnIdentChanged(int netId, int refId, int[] uIds, Automation.ObjectFrame.Notification.NotificationType notificationType,
			IdentChangeTypes changeTypes, ExtendedIdentChangeTypes extendedIdentChangeTypes)
		{
		} // OnIdentChanged

		protected virtual void OnIdentMerged(int netID, int removedRefID, int newRefID, int[] uIDs)
		{
		} // OnIdentMerged

		protected virtual void OnIdentsChanged()
		{
		} // OnIdentsChanged

		/// <summary>
		/// Expects OnlineManager to be set; the stop reason is CheckSyntacticCorrectness, as in the
		/// other stop calls of this class.
		/// </summary>
		protected virtual void StopProgramStatus()
		{
			if (OnlineManager.IsProgramStatusRunning)
			{
				OnlineManager.StopProgramStatus(ProgramStatusChangedReason.CheckSyntacticCorrectness);
			} // if
		} // StopProgramStatus

		protected virtual void CreateKnowHowRelevantComponents()
		{
		} // CreateKnowHowRelevantComponents

		protected virtual void DestroyKnowHowRelevantComponents()
		{
			// Clearing the flag lets a later unprotection adapt idents again.
			m_IsAdapted = false;
		} // DestroyKnowHowRelevantComponents

		protected virtual void OnIecCheckChanged(bool iecCheck, Automation.ObjectFrame.Notification.NotificationType notificationType)
		{
		} // OnIecCheckChanged

		protected virtual void OnOnlySymbolicAccessChanged()
		{
		} // OnOnlySymbolicAccessChanged

		protected virtual void OnCurrentGuiLanguageChange(object sender, SettingChangedEventArgs e)
		{
		} // OnCurrentGuiLanguageChange

		#endregion

        #region Selection tool methods

		public virtual bool SelectAll()
		{
		    if (m_BlockEditorControlBase != null)
		    {
		        return m_BlockEditorControlBase.SelectAll();
		    }
		    return true;
		}

		public virtual void ClearSelection()
		{
			if (m_BlockEditorControlBase != null)
			{
				m_BlockEditorControlBase.ClearSelection();
			}
		}
		#endregion

		#region Additional methods

		#region InitBaseCommands

		/// <summary>
		/// Fills the command dictionary. Dictionary.Add throws on duplicates, so this must run once
		/// and before derived editors add their own ids. Several ids share a command type but each
		/// gets its own instance, such as the three zoom ids, or the bookmark ids with different
		/// direction and scope arguments.
		/// </summary>
		protected void InitBaseCommands()
		{
			m_Commands.Add("IECPL.NetworkEditorFrame.BlockHeader", new BlockHeaderChange (this));
			m_Commands.Add("IECPL.NetworkEditorFrame.ShowBlockProperties", new ShowBlockProperties (this));
			m_Commands.Add("IECPL.BlockEditorFrame.FavouritesInEditor", new FavouritesInEditor (this));
            m_Commands.Add("IECPL.BlockEditorFrame.GotoDeviceView", new GotoDevice(new GotoDeviceSerivces(this)));
			m_Commands.Add("IECPL.BlockEditorFrame.UsageLeft", new GotoPrevNextUsage(this));
            m_Commands.Add("IECPL.BlockEditorFrame.UsageRight", new GotoPrevNextUsage(this));
            m_Commands.Add ("Application.NextBookmark", new BookmarkRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Down, RouteToNetworkCommand.ExecutionType.SingleNetwork));
            m_Commands.Add ("Application.PreviousBookmark", new BookmarkRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Up, RouteToNetworkCommand.ExecutionType.SingleNetwork));
            m_Commands.Add ("Application.RemoveAllBookmarks", new BookmarkRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Down, RouteToNetworkCommand.ExecutionType.AllNetworks));
            
			m_Commands.Add ("Texteditor.ExpandAll", new FoldingRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Down, RouteToNetworkCommand.ExecutionType.AllNetworks));
            m_Commands.Add ("Texteditor.CollapseAll", new FoldingRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Down, RouteToNetworkCommand.ExecutionType.AllNetworks));
            m_Commands.Add ("BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayExpandAllCarets", new FoldingRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Down, RouteToNetworkCommand.ExecutionType.AllNetworks));
            m_Commands.Add ("BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayCollapseAllCarets", new FoldingRouteCommand (this, RouteToNetworkCommand.RoutingDirection.Down, RouteToNetworkCommand.ExecutionType.AllNetworks));

			m_Commands.Add ("IECPL.BlockEditorFrame.UndoableRouteCommand", new UndoableRouteCommand (this));
			// These two targets are keyed by their own CommandID property, so the first string
			// passed to the constructor decides the dictionary key.
			var gotoRWAccessCmd = new GoToRWAccess (this, "IECPL.BlockEditorFrame.GoToRWAccess", "IECPL.GoToRWAccess");
			m_Commands.Add (gotoRWAccessCmd.CommandID, gotoRWAccessCmd);
			var gotoRWAccessStackCmd = new GoToRWAccess (this, "IECPL.BlockEditorFrame.GoToRWAccessStack", "IECPL.GoToRWAccessStack");
			m_Commands.Add (gotoRWAccessStackCmd.CommandID, gotoRWAccessStackCmd);
			m_Commands.Add ("IECPL.BlockEditorFrame.CheckAndAdaptIdents", new CheckAndAdaptIdents (this));
			m_Commands.Add ("Common.DocumentSelectionRequest", PrintingPLBlock.CreateCommandHandler(this, PreparePrint));
			m_Commands.Add("Application.ShowPropertiesDialog", new ShowPropertiesDialog(this));
			m_Commands.Add("IECPL.BlockEditorFrame.ShowFrame.InstructionsBrowser", new ShowTaskcard(this));
			m_Commands.Add("IECPL.BlockEditorFrame.ShowFrame.Debugging", new ShowTaskcard(this));
			m_Commands.Add("Application.CreateNewObject", new CreateNewObject(this));

			m_Commands.Add("Application.ZoomIn", new ChangeScaleFactor(this));
			m_Commands.Add("Application.ZoomOut", new ChangeScaleFactor(this));
			m_Commands.Add("Application.Zoom100", new ChangeScaleFactor(this));

			// Also kept in a field, so FlushContents, AddFlushable and RemoveFlushable can reach
			// it directly.
			m_FlushCommand = new Flush(this);

			m_Commands.Add ("Common.Flush", m_FlushCommand);

			// Each of these ids gets its own UpdateUIHelperCommand instance created with false.
			m_Commands.Add ("Application.TextEditor.AutoIndent", new UpdateUIHelperCommand (this, false));
			m_Commands.Add ("IECPL.BRIVOBEXEditor.DisplayParameterList", new UpdateUIHelperCommand (this, false));
			m_Commands.Add ("Common.IncreaseIndent", new UpdateUIHelperCommand (this, false));
			m_Commands.Add ("Common.DecreaseIndent", new UpdateUIHelperCommand (this, false));
			m_Commands.Add ("Application.ToggleBookmark", new UpdateUIHelperCommand (this, false));
		} // InitCommands

		#endregion InitBaseCommands

        #region DetermineIfOperationShouldBeCancelled

		/// <summary>
		///	Determines whether the related operation(loading a ProgramBlock / DataBlock) shall be cancelled or not.
		///  If yes, the cancellation is flipped in the handed CancelEventArgs
		///		The result is interpreted by the caller
		/// </summary>
		/// <param name="e">argument to flip</param>
		protected void DetermineIfOperationShouldBeCancelled (CancelEventArgs e)
		{
			// Starts as cancelled; only an offline project block that is not deleted and not
			// vetoed by the breakpoint service clears it. Online project, MMC, SD, MC and Lifelist
			// blocks log a feedback message and stay cancelled. Reference project and library
			// blocks stay cancelled without a message.
			var cancel = true;
			switch( KindOfBlock )
			{
				case BlockKind.OfflineProject:
					if (!m_CodeBlock.CoreObject.IsDeleted && !ShouldBeCanceledByBrakePointService())
					{
						cancel = false;
					} // if

					break;
				case BlockKind.OnlineProject:
					var feedbackBuilderOnlineBlock = new FeedbackBuilder()
						.SetTitle(new MultiLanguageString("Msg_OpenOnlineBlock_Title", typeof(FeedbackResources)))
						.SetServiceId(BlockEditorFrameFeedback.ServiceId)
						.SetMessageId(BlockEditorFrameFeedback.MessageIdOpenOnlineBlock)
						.SetDisplayStrategy(DisplayStrategy.AlwaysShow);

					var feedbackOnlineBlock = feedbackBuilderOnlineBlock.Build();
					feedbackOnlineBlock.Log(m_WorkingContext);
					break;
				case BlockKind.MMC:
				case BlockKind.SD:
				case BlockKind.MC:
					var feedbackBuilderMMCBlock = new FeedbackBuilder()
						.SetServiceId(BlockEditorFrameFeedback.ServiceId)
						.SetMessageId(BlockEditorFrameFeedback.MessageIdOpenMMCBlock)
						.SetDisplayStrategy(DisplayStrategy.AlwaysShow);

					var feedbackMMCBlock = feedbackBuilderMMCBlock.Build();
					feedbackMMCBlock.Log(m_WorkingContext);
					break;
				case BlockKind.Lifelist:
					var feedbackBuilderLifelistBlock = new FeedbackBuilder()
						.SetTitle(new MultiLanguageString("Msg_OpenLifelistBlock_Title", typeof(FeedbackResources)))
						.SetServiceId(BlockEditorFrameFeedback.ServiceId)
						.SetMessageId(BlockEditorFrameFeedback.MessageIdOpenLifelistBlock)
						.SetDisplayStrategy(DisplayStrategy.AlwaysShow);

					var feedbackLifelistBlock = feedbackBuilderLifelistBlock.Build();
					feedbackLifelistBlock.Log(m_WorkingContext);
					break;
				case BlockKind.ReferenceProject:
				case BlockKind.Library:
					break;
                default:
                    // Any other block kind throws instead of deciding.
                    throw new InvalidOperationException ("Unknown kind of block: " + m_KindOfBlock.ToString ("G"));
			}

			// The flag is only ever set to true, so a cancellation set earlier by another handler
			// is kept; a null argument just skips the update.
			if( cancel && e != null )
			{
				e.Cancel = true;
			}
		} // DetermineIfOperationShouldBeCancelled

		private bool ShouldBeCanceledByBrakePointService()
		{
			// Nothing vetoes when there is no breakpoint service or when it does not implement
			// IEditingNotification; otherwise a false CanChanging cancels.
			var notificationService = m_ServiceContainer.GetLanguageService<IBreakpointService>() as IEditingNotification;

			return (notificationService != null) && (! notificationService.CanChanging(m_WorkingContext, m_CodeBlock));
		} // ShouldBeCanceledByBrakePointService

        #endregion DetermineIfOperationShouldBeCancelled

        #region UpdateFindReplaceConnector

        private void UpdateFindReplaceConnector()
		{
            if (BlockEditorControlBase != null)
			{
				// The control is queried as an IServiceProvider for the find/replace data
				// container; the update runs only when that container is a
				// FindReplaceConnectorBase.
				var findReplaceConnector = ((System.IServiceProvider)BlockEditorControlBase).GetService(typeof (Automation.FrameApplication.FindReplace.FindReplaceDataContainerBase)) as FindReplaceConnectorBase;

				if (findReplaceConnector != null)
				{
					findReplaceConnector.UpdateState();
				} // if
			} // if
		} //UpdateFindReplaceConnector

		#endregion

		#region CloseEditorFrame

		/// <summary>
        /// Method to close the child frame of this view
        /// </summary>
		private void CloseEditorFrame()
		{
			// IsClosing is set before closing, so consistency change events that arrive during the
			// close are ignored.
			IsClosing = true;

			BlockEditorControlBase.CloseParentEditorFrame();
		}

		#endregion

		#region VerifyKnowHowProtection

		private void VerifyKnowHowProtection()
		{
			ICommandProcessor commandProcessor =
					(ICommandProcessor) m_WorkingContext.DlcManager.Load(DlcIds.Platform.CommonServices.CommandProcessor);
			// Sends Application.EditObject for the current block, with the LockStateChanged
			// argument set to true.
			ICommand cmd =commandProcessor.CreateCommand("Application.EditObject");
			cmd.CommandObjects = new ICoreObject[] {m_CodeBlock.CoreObject};
			cmd.Arguments = new NameObjectCollection {{"BlockLogic.LockStateChanged", true}};
			commandProcessor.Execute(cmd);
		} // VerifyKnowHowProtection

		#endregion

		#region CreateXRefsHashTable

		/// <summary>
		/// Groups cross-reference locations by network id, keeping uid order and duplicates. For
		/// example (net 1, uid 5), (2, 7), (1, 9) becomes 1 → [5, 9] and 2 → [7]. Throws on a null
		/// sequence.
		/// </summary>
		protected static IDictionary<int, IList<int>> XRefsToHashTable (IEnumerable<CrossRefLocation> xRefLocations)
		{
			// networkid/uid   int/List<int>
			if (xRefLocations == null)
			{
				throw new ArgumentNullException ("xRefLocations");
			}

			IDictionary <int, IList<int>> xrefsHashTable = new Dictionary<int, IList<int>> ();
			foreach (var xref in xRefLocations)
			{
				IList<int> xrefList;
				if (! xrefsHashTable.TryGetValue (xref.NetId, out xrefList))
				{
					xrefList = new List<int> ();
					xrefsHashTable.Add (xref.NetId, xrefList);
				} // if

				xrefList.Add (xref.UId);
			} // foreach

			return xrefsHashTable;
		} // CreateXRefsHashTable

		#endregion

        #region SetCodeBlockInternal

        /// <summary>
        /// Requires that no block is set. It keeps the core object's id, converts the object to its
        /// code block, creates fresh undo and read-only states, and lets OnCodeBlockSet do the
        /// registration.
        /// </summary>
        private void SetCodeBlock(ICoreObject coreObject, bool initial)
		{
			if (m_CodeBlock != null)
			{
				throw new LanguageFrameException("Code block already set.");
			} // if

			if (coreObject == null)
			{
				throw new LanguageFrameException("Trying to set an invalid code block.");
			} // if

			m_CodeBlockId = coreObject.Id;
            m_CodeBlock = (ICodeBlock) IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject);

            m_BlockUndoState = new UndoState(m_CodeBlock);

            m_BlockPropertiesReadonlyState = new BlockPropertiesReadonlyState(m_CodeBlock);

            OnCodeBlockSet(initial);
        } // SetCodeBlock

        #endregion

        #region UpdateIdentConsistency

        private void UpdateIdentConsistency()
		{
			// Acts only when the result differs from the last stored value; the first call always
			// acts, because the stored value starts as null.
			var consistend = m_ConsistencyManager.IsConsistent(IecplObject);
			if (consistend == m_LastConsistencyManagerIsConsistentValue)
			{
				return; // No change required.
			} // if

			// When consistent, block properties become writable, ident notifications are
			// re-subscribed with a forced update, and ident manager events are allowed again. When
			// inconsistent, events are suppressed first, then subscriptions are dropped and
			// properties made read-only.
			if (consistend)
			{
				m_BlockPropertiesReadonlyState.Reset();
				RegisterIdentNotifications(true);
				ReleaseNoEventingCookie();
			} // if
			else
			{
				CreateNoEventingCookie();
				UnregisterIdentNotifications();
				m_BlockPropertiesReadonlyState.Set();
			} // else

			m_LastConsistencyManagerIsConsistentValue = consistend;
		} // UpdateIdentConsistency

		#endregion UpdateIdentConsistency

		#region BlockInterfaceChangedNotificationHandler

		private void BlockInterfaceChangedNotificationHandler(ISubscription<int> subscription, Automation.ObjectFrame.Notification.NotificationType notificationType,
			BlockInterfaceChangeType changeType, IMemberChanges memberChanges)
		{
			// Only members listed for this subscription are passed on, with one
			// OnBlockInterfaceChanged call each.
			IEnumerable<INotificationProxyItem> changedMembers = memberChanges.GetChangedMembers(subscription.Id);
			foreach (INotificationProxyItem item in changedMembers)
			{
				OnBlockInterfaceChanged(item, notificationType);
			}
		} // BlockInterfaceChangedNotificationHandler

		#endregion

		#region Ident Notification

		protected virtual void IdentChangedNotificationHandler(ISubscription<IIdentManagerCookie> subscription, Automation.ObjectFrame.Notification.NotificationType notificationType,
			IdentChangeTypes changeTypes, IIdentChanges changes)
		{
			// Passing a null dictionary tells RunBasicChangeNotification not to collect change
			// data.
			Dictionary<int, List<ChangedIdentData>> affectedIdents = null;
			RunBasicChangeNotification(subscription, notificationType, changeTypes, changes, ref affectedIdents);
		} // IdentChangedNotificationHandler

		/// <summary>
		/// Runs only for text-related change types. Each changed ref id is resolved through the
		/// ident manager and skipped if not found. Its locations are grouped per network, and
		/// OnIdentChanged runs once per network. When the caller supplies a dictionary, one
		/// ChangedIdentData per network is added under that network id, so an ident used in nets 1
		/// and 2 adds one entry to each list.
		/// </summary>
		protected void RunBasicChangeNotification (ISubscription<IIdentManagerCookie> subscription, Automation.ObjectFrame.Notification.NotificationType notificationType,
			IdentChangeTypes changeTypes, IIdentChanges changes, ref Dictionary<int, List<ChangedIdentData>> affectedIdents)
		{
			if (changeTypes.HasAnyFlag (IdentChangeTypes.TextChangesDefaults))
			{
                var changedIdents =
                    changes.GetChangedIdents(subscription.Id)
                        .Select(refId => new {refId, identFromIdentMan = ((IBaseIdentManager)CodeBlock.IdentManager).Get(refId)})
                        .Where(a => a.identFromIdentMan != null)
                        .Select(a => a.identFromIdentMan);

				foreach (var changedIdent in changedIdents)
				{
                    var paths = XRefsToHashTable (changedIdent.Locations);
					var identChangeType = changes.GetChangeTypes (changedIdent.RefId);
					var extendedIdentChangeType = changes.GetExtendedChangeTypes (changedIdent.RefId);

					foreach (var path in paths)
					{
						var netId = path.Key;
						var uids = path.Value.ToArray ();

						OnIdentChanged(netId, changedIdent.RefId, uids, notificationType, identChangeType, extendedIdentChangeType);

						if (affectedIdents != null)
						{
							var changedIdentData = new ChangedIdentData
							{
								ChangeType = identChangeType,
								ExtendedIdentChangeType = extendedIdentChangeType,
								NetId = netId,
								NotificationType = notificationType,
								RefId = changedIdent.RefId,
								Uids = uids
							};
							if (! affectedIdents.ContainsKey (netId))
							{
								affectedIdents.Add (netId, new List<ChangedIdentData> ());
							} // if

							affectedIdents[netId].Add (changedIdentData);
						} // if
					} // foreach
				} // foreach
			} // if
		} // RunBasicChangeNotification

		protected virtual void IdentMergedNotificationHandler(ISubscription<IIdentManagerCookie> subscription, Automation.ObjectFrame.Notification.NotificationType notificationType,
			IdentChangeTypes changeTypes, IIdentChanges changes)
		{
			// Passing null tells RunBasicMergeNotification not to collect affected network ids.
			List<int> affectedNetIds = null;
			RunBasicMergeNotification (subscription, notificationType, changeTypes, changes, ref affectedNetIds);
		} // IdentMergedNotificationHandler

		/// <summary>
		/// Runs only for merge change types, and each merge's target ident must exist or
		/// InvalidOperationException is thrown. Its uids and merge records are gathered per
		/// network. OnIdentMerged is then called for each deleted ref id with that network's uids.
		/// After each network, the callbacks collected meanwhile in a temporary
		/// IUpdateRefIdCallbackContainer service are run and cleared.
		/// </summary>
		protected void RunBasicMergeNotification (ISubscription<IIdentManagerCookie> subscription, Automation.ObjectFrame.Notification.NotificationType notificationType,
			IdentChangeTypes changeTypes, IIdentChanges changes, ref List<int> affectedNetIds)
		{
			if (changeTypes.HasAnyFlag (IdentChangeTypes.Merged))
			{
				var netIds = new Dictionary<int, List<int>>();
				var mergedIdentsForNetId = new Dictionary<int, List<MergedIdents>>();

				foreach (var mergedIdents in changes.GetMergedIdents (subscription.Id))
				{
					var targetIdentRefId = mergedIdents.TargetIdentRefId;
					var ident = (CodeBlock.IdentManager as IBaseIdentManager).Get(targetIdentRefId);
					if (ident == null)
					{
						var message = string.Format ("The target ident (RefId: {0}) could not be found.", targetIdentRefId);
						throw new InvalidOperationException (message);
					} // if

                    var paths = XRefsToHashTable (ident.Locations);
					foreach (var path in paths)
					{
						var netId = path.Key;
						List<int> uidList;
						if (! netIds.TryGetValue (netId, out uidList))
						{
							uidList = new List<int>();
							netIds.Add (netId, uidList);
						} // if

						// Uids from several merges in the same network are appended, so a network
						// can carry uids of more than one target ident.
						uidList.AddRange (path.Value);

						List<MergedIdents> mergedList;
						if (! mergedIdentsForNetId.TryGetValue (netId, out mergedList))
						{
							mergedList = new List<MergedIdents> ();
							mergedIdentsForNetId.Add (netId, mergedList);
						} // if

						mergedList.Add (mergedIdents);
					} // foreach

					if (affectedNetIds != null)
					{
						// Network ids are prepended for each merge; the Distinct call at the end
						// removes repeats and keeps the first occurrence.
						affectedNetIds.InsertRange (0, paths.Keys);
					} // if
				} // foreach

				// Registered only for the merge loop, so that handlers in OnIdentMerged can queue
				// ref-id updates; it is removed afterwards.
				var updateRefIdCallbackContainer = new UpdateRefIdCallbackContainer ();
                this.LanguageServiceContainer.AddLanguageService<IUpdateRefIdCallbackContainer>(updateRefIdCallbackContainer);
                
				foreach (var netId in netIds)
				{
					var nid = netId.Key;
					var uids = netId.Value.ToArray ();

					List<MergedIdents> mergedIdentsList;
					if (mergedIdentsForNetId.TryGetValue (nid, out mergedIdentsList))
					{
						foreach (var mergedIdents in mergedIdentsList)
						{
							var targetRefId = mergedIdents.TargetIdentRefId;
							foreach (var deletedRefId in mergedIdents.DeletedIdentRefId)
							{
								// For example, a merge into target 10 that deleted 11 and 12,
								// located in network 3 with uids [4, 6], gives OnIdentMerged(3,
								// 11, 10, [4, 6]) and OnIdentMerged(3, 12, 10, [4, 6]).
								OnIdentMerged(nid, deletedRefId, targetRefId, uids);
							}
						}
						updateRefIdCallbackContainer.InvokeCallbacks ();
						updateRefIdCallbackContainer.ClearCallbacks ();
					}
				}
                
				LanguageServiceContainer.RemoveService(typeof(IUpdateRefIdCallbackContainer));

				if (affectedNetIds != null)
				{
					affectedNetIds = affectedNetIds.Distinct ().ToList ();
				} // if
			} // if
		} // RunBasicMergeNotification

		/// <summary>
		/// Inform subclasses that the programming language of the block has changed.
		/// </summary>
		protected virtual void OnProgrammingLanguageChanged()
		{
			// The base stops program status when the language changes.
			StopProgramStatus ();
		} // OnProgrammingLanguageChanged

		/// <summary>
		/// A language change calls OnProgrammingLanguageChanged, and attribute changes are checked
		/// by name. ConfiguredFlags re-reads the IEC check attribute, and OnlySymbolicAccess calls
		/// its hook.
		/// </summary>
		private void BlockChangedNotificationHandler(ISubscription<int> subscription, Automation.ObjectFrame.Notification.NotificationType notificationType,
			IecplObjectChangeTypes changeTypes, IIecplObjectChanges changes)
		{
			if (changeTypes.HasAnyFlag(IecplObjectChangeTypes.ProgrammingLanguageChanged))
			{
				OnProgrammingLanguageChanged();
			} // if

			if (changeTypes.HasAnyFlag(IecplObjectChangeTypes.AttributeChanged))
			{
				foreach (IObjectAttributeChange attributeChange in changes.GetChangedAttributes(IecplObject))
				{
					switch (attributeChange.AttributeName)
					{
						case "ConfiguredFlags":
							bool iecCheck = m_CodeBlock.GetBlockAttribute(BlockAttribute.IecwCheck);
							// The hook runs only when the attribute actually differs from the
							// display setting, so an unrelated ConfiguredFlags change leaves
							// IecCheck untouched.
							if (DisplaySettings["IecCheck"].Equals(iecCheck))
							{
								break;
							} // if

							DisplaySettings["IecCheck"] = iecCheck;
							OnIecCheckChanged(iecCheck, notificationType);
							break;
						case "OnlySymbolicAccess":
							OnOnlySymbolicAccessChanged();
							break;
					} // switch
				} // foreach
			} // if
		} // BlockChangedNotificationHandler

		#endregion

        #region RegisterXxx, UnregisterXxx

		#region InquireBlockKind

		private void InquireBlockKind()
		{
			// The kind depends on both the working context and the block's core object.
			m_KindOfBlock = BlockKindProvider.Inquire(m_WorkingContext, m_CodeBlock.CoreObject);
		} // InquireBlockKind

		private IWorkingContext GetTopMostWorkingContext()
		{
			// Climbs the parent links until it reaches a context without a parent; a context that
			// has no parent is returned itself.
			var topMostWorkingContext = (m_WorkingContext.ParentWorkingContext == null) ? m_WorkingContext : m_WorkingContext.ParentWorkingContext;
			while (topMostWorkingContext.ParentWorkingContext != null)
			{
				topMostWorkingContext = topMostWorkingContext.ParentWorkingContext;
			}
			return topMostWorkingContext;
		} // GetTopMostWorkingContext

		#endregion

		#region RegisterPropertyPageSelectionFactory

		private void RegisterPropertyPageSelectionFactory()
		{
			var instructionImplementationProvider = new InstructionImplementationProvider(CodeBlock, null);
			var alarmAccess = ((System.IServiceProvider)CodeBlock.BlockInterface).GetService<IAlarmAccess>();
			// ThrowOnError.Yes is passed, so the texts tool window provider must load or the call
			// throws.
			var textProvider = WorkingContext.DlcManager.LoadByDlcId<ITextsToolWindowTextProvider>(DlcIds.Platform.FrameApplication.ProjectTextsToolWindowDomainLogic, ThrowOnError.Yes);

			// Property pages get no texts for a know-how protected block whose protection is
			// active.
			m_PropertyPageSelectionFactory = new PropertyPageSelectionFactory(instructionImplementationProvider, alarmAccess, this, textProvider, false)
			{
				ProvideTexts = !CodeBlock.IsKnowHowProtected || !CodeBlock.IsKnowHowProtectionActive(false)
			};

			LanguageServiceContainer.AddService(typeof(IPropertyPageSelectionFactory), m_PropertyPageSelectionFactory);
		} // RegisterPropertyPageSelectionFactory

		private void UnregisterPropertyPageSelectionFactory()
		{
			m_PropertyPageSelectionFactory = null;
			LanguageServiceContainer.RemoveService(typeof(IPropertyPageSelectionFactory));
		} // UnregisterPropertyPageSelectionFactory

		#endregion

		#region RegisterFeedbackService

		/// <summary>
		/// Reuses a feedback context that a parent block published under
		/// ParentBlockFeedbackContext. Otherwise it creates a context named after the block, or
		/// reuses one from an earlier block, and wraps it in a CappedFeedbackContext. The capped
		/// context then goes to the block, to the block interface unless the block is shown
		/// textually, and to the container.
		/// </summary>
		private void RegisterFeedbackService()
		{
			var parentFeedbackContext = LanguageServiceContainer.GetLanguageService(NameProvider.ParentBlockFeedbackContext) as IFeedbackContext;
			if (parentFeedbackContext != null)
			{
				m_FeedbackContext = parentFeedbackContext;
				// The cast yields null when the parent context is not a CappedFeedbackContext;
				// that value is what the block, the block interface and the container then
				// receive.
				m_CappedFeedbackContext = parentFeedbackContext as CappedFeedbackContext;

				var feedbackService = GetTopMostWorkingContext().DlcManager.LoadByDlcId<IFeedbackService>(DlcIds.Platform.CommonServices.FeedbackService);
				if (feedbackService != null)
				{
					m_DefaultFeedbackContext = feedbackService.DefaultContext;
				} // if
			} // if
			else
			{
				string blockName = m_CodeBlock.Name;
				// After a block change the old context is kept; it is only re-initialised, renamed
				// to the new block and wrapped in a new capped context.
				if (m_FeedbackContext == null)
				{
					var topMostWorkingContext = GetTopMostWorkingContext();
					var feedbackService = topMostWorkingContext.DlcManager.LoadByDlcId<IFeedbackService>(DlcIds.Platform.CommonServices.FeedbackService);
					if (feedbackService != null)
					{
						m_FeedbackContext = feedbackService.CreateFeedbackContext(blockName);
						m_DefaultFeedbackContext = feedbackService.DefaultContext;
					} // if

					if (m_FeedbackContext == null)
					{
						// Creation is mandatory in this branch; a missing feedback service ends in
						// this exception.
						throw new InvalidOperationException("FeedbackContext could not be created.");
					} // if
				} // if

				m_FeedbackContext.InitActiveMessageList();
				m_FeedbackContext.SetShallAddToMessageList(false);
				m_FeedbackContext.Name = blockName;
				m_CappedFeedbackContext = new CappedFeedbackContext(m_FeedbackContext, 600);
			} // else

			m_CodeBlock.FeedbackContext = m_CappedFeedbackContext;

			IBLBlockInterface blockInterface = m_CodeBlock.BlockInterface;
			LanguageServiceContainer.AddService(typeof(IInterfaceEditorSupport), ((System.IServiceProvider)blockInterface).GetService<IInterfaceEditorSupport>());

			if (Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView(m_CodeBlock))
			{
				// Textual views get no editor feedback context on the block interface.
				blockInterface.EditorFeedbackContext = null;
			} // if
			else
			{
				blockInterface.EditorFeedbackContext = m_CappedFeedbackContext;
			} // else

			LanguageServiceContainer.AddService(typeof(IFeedbackContext), m_CappedFeedbackContext);
		} // RegisterFeedbackService

		private void UnregisterFeedbackService()
		{
			// Returns early when no context was ever set up; otherwise the context stays in
			// m_FeedbackContext for the next block.
			if (m_FeedbackContext == null)
			{
				return;
			} // if

			LanguageServiceContainer.RemoveService(typeof(IFeedbackContext));
			m_CodeBlock.FeedbackContext = null;
		} // UnregisterFeedbackService

		#endregion

		#region RegisterNotificationMediator
		private void RegisterNotificationMediator()
		{
            // Created for this logic and published, so other services subscribe through the same
            // mediator.
            NotificationMediator = NotificationMediatorFactory.Create(this);
			
			LanguageServiceContainer.AddService(typeof(INotificationMediator), NotificationMediator);
		}

		/// <summary>
		/// Returns early when no mediator exists, so the second call from UnregisterCodeBlock
		/// during Dispose does nothing.
		/// </summary>
		private void UnregisterNotificationMediator()
		{
            if (NotificationMediator == null)
			{
				return;
			}

			LanguageServiceContainer.RemoveService(typeof(INotificationMediator));

			NotificationMediator.Dispose();
            NotificationMediator = null;
        }
		#endregion

		#region RegisterIdentNotifications
		/// <summary>
		/// Register notification for global changes of the block's identifier. 
		/// </summary>
        /// <param name="forceUpdate">forceUpdate</param>
		/// <remarks>
		/// Global means: This also includes identifiers that are used in inner blocks.
		/// </remarks>
		protected virtual void RegisterIdentNotifications(bool forceUpdate)
		{
			// Skipped when a derived editor disables ident notifications, when already subscribed,
			// or for library blocks. Otherwise it makes four subscriptions: merges and text
			// changes, each immediately on Changed and delayed on LateChanged. It needs
			// NotificationMediator, which exists only when not printing.
			if (DisableIdentNotifications)
			{
				return;
			}

			if (m_IdentSubscriptions != null)
			{
				return;
			}

			// Don't let the library linking block subscribe for ident changes, because the ident manager of the library block that
			// is being modified from this block does check the consistency and such the cookie registration there causes an exception.
			if (KindOfBlock == BlockKind.Library)
			{
				return;
			}

			m_IdentSubscriptions = new SubscriptionCollection<IIdentManagerCookie>
			{
				NotificationMediator.SubscribeForIdentsOfParent(Automation.ObjectFrame.Notification.NotificationType.Changed,
                     IdentChangeTypes.Merged, IdentMergedNotificationHandler, NotificationBehavior.InvokeImmediate),
				NotificationMediator.SubscribeForIdentsOfParent(Automation.ObjectFrame.Notification.NotificationType.LateChanged,
                     IdentChangeTypes.Merged, IdentMergedNotificationHandler, NotificationBehavior.InvokeDelayed),
                NotificationMediator.SubscribeForIdentsOfParent(Automation.ObjectFrame.Notification.NotificationType.Changed,
                     IdentChangeTypes.TextChangesDefaults, IdentChangedNotificationHandler, NotificationBehavior.InvokeImmediate),
				NotificationMediator.SubscribeForIdentsOfParent(Automation.ObjectFrame.Notification.NotificationType.LateChanged,
                     IdentChangeTypes.TextChangesDefaults, IdentChangedNotificationHandler, NotificationBehavior.InvokeDelayed)
			};

			if (forceUpdate)
			{
				// Forced updates during loading or opening or reopen
				OnIdentsChanged();
			} // if
		} // RegisterIdentNotifications

		/// <summary>
		/// Unregister notification for global changes of the block's identifier. 
		/// </summary>
		protected virtual void UnregisterIdentNotifications()
		{
			// Nulling the collection lets a later RegisterIdentNotifications subscribe again.
			if (m_IdentSubscriptions == null)
			{
				return;
			}

			m_IdentSubscriptions.Unsubscribe();
			m_IdentSubscriptions = null;
		}
		#endregion

		#region CreateNoEventingCookie/ReleaseNoEventingCookie

		private void CreateNoEventingCookie()
		{
			// Only one suppressing registration is held; later calls reuse it until
			// ReleaseNoEventingCookie runs.
			if (m_IdentManagerNoEventingCookie == null)
			{
				m_IdentManagerNoEventingCookie = ((IBaseIdentManager)m_CodeBlock.IdentManager).Register(IdentManagerRegisterMode.DoNotTriggerEvents);
			}
		}

		private void ReleaseNoEventingCookie()
		{
			m_IdentManagerNoEventingCookie?.Dispose();
			m_IdentManagerNoEventingCookie = null;
		}

		#endregion

		#region RegisterIdentManager
        /// <summary>
        /// Register notification for global changes of the block's identifier. 
        /// </summary>
        /// <remarks>
        /// Global means: This also includes identifiers that are used in inner blocks.
        /// </remarks>
        private void RegisterIdentManager()
		{
            if (m_IdentManagerCookie != null)
			{
				return;
			} // if

            m_IdentManagerCookie = ((IBaseIdentManager)m_CodeBlock.IdentManager).Register(IdentManagerRegisterMode.CanRaiseEvent);

			if (KindOfBlock == BlockKind.Library)
			{
				// Don't let the library linking block register for the ident notification. Else the cookie
				// registration in the library block causes an exception.
				CreateNoEventingCookie();
				UnregisterIdentNotifications();
			}

			LanguageServiceContainer.AddService(typeof(IIdentManager), m_CodeBlock.IdentManager);
		} // RegisterIdentManager

		/// <summary>
        /// Unregister notification for global changes of the block's identifier. 
        /// </summary>
        /// <remarks>
        /// Global means: This also includes identifiers that are used in inner blocks.
        /// </remarks>
        private void UnregisterIdentManager()
		{
			// Also releases any suppressing registration, including one made by
			// UpdateIdentConsistency.
			if (m_IdentManagerCookie != null)
			{
				LanguageServiceContainer.RemoveService(typeof(IIdentManager));
				m_IdentManagerCookie.Dispose();
			} // if

			m_IdentManagerCookie = null;

			ReleaseNoEventingCookie();
		} // UnregisterIdentManager
		#endregion

		#region Knowhow tools
        /// <summary>
        /// Tells if the current block has its knowhow protection flag switched on.
        /// </summary>
        public bool IsCurrentBlockKnowHowProtected()
        {
            // Dereferences CodeBlock, so a block must be set.
            return CodeBlock.IsKnowHowProtectionActive(false);
        }
		#endregion

        #region RegisterCodeBlock

		/// <summary>
		/// Registration order matters. The block is opened and published, its events hooked and its
		/// open mode read. The breakpoint service and feedback context come before the online
		/// interlock and the modify operand that use them. The mediator is registered before any
		/// subscription. Online-related steps are skipped when printing.
		/// </summary>
		private void RegisterCodeBlock()
		{
			m_CodeBlock.Open();
			m_ServiceContainer.AddService("CodeBlockData", this.m_CodeBlock.CoreObject);
			m_ServiceContainer.AddService("CodeBlockRef", this.m_CodeBlock.CoreObject.GetObjectReference());
			m_ServiceContainer.AddService(typeof (ICodeBlock), this.m_CodeBlock);
			m_ServiceContainer.AddService(typeof (FolderData), GetFolderData(this.m_CodeBlock.CoreObject));

			// UnregisterCodeBlock removes these handlers again, so each registration adds them
			// once.
			m_CodeBlock.CanModifyProperties += new CancelEventHandler(CodeBlock_CanModifyProperties);
			m_CodeBlock.CanDownload += CodeBlock_CanDownload;
			m_CodeBlock.FlushContents += CodeBlock_FlushContents;

			// Open Mode
			m_OpenModeProvider = LanguageServiceProviderExtensions.GetLanguageService<IOpenModeProvider>(LanguageServiceContainer);
			// Taken from the container, so an IOpenModeProvider must be reachable through this
			// container or its parents.
			m_OpenMode = m_OpenModeProvider.GetOpenMode();

			if (! IsPrinting)
			{
				SplNotificationArranger.SubscribeForOpenModeChangeNotification(m_CodeBlock.CoreObject, m_OpenModeProvider, OpenModeProviderOpenModeChanged);

				var coreObjectEvents = m_CodeBlock.CoreObject as ICoreObjectEvents;
				if (coreObjectEvents != null)
				{
					coreObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(CodeBlock_CoreObjectChanged);
				}
			}

			// Must run before RegisterIdentManager and before the later library and online checks,
			// which all read KindOfBlock.
			InquireBlockKind();
			RegisterIdentManager();

			#region language services

			//Debug
			IBreakpointService breakpointService = null;
			var breakpointFactory = m_WorkingContext.DlcManager.LoadByDlcId<IBreakpointServiceBasic>(DlcIds.Iecpl.Debug.BreakPointServiceFactory);
			if (breakpointFactory != null)
			{
				breakpointService = breakpointFactory.GetBreakpointService (m_WorkingContext, m_CodeBlock.ControllerTarget);
			} // if

			// Registered even when null; CreateOnlineInterlock then falls back to
			// NoBreakpointserviceInterlock.
			m_ServiceContainer.AddService(typeof(IBreakpointService), breakpointService);
			RegisterFeedbackService();

			// Intellisense and auto-completion are set up only for offline blocks outside a
			// library.
			if ((! m_CodeBlock.IsOnlineBlock()) && (KindOfBlock != BlockKind.Library))
			{
				// Intellisense
				var intellisenseSupport = InitializeIntellisense();
				LanguageServiceContainer.AddService(typeof(IIntellisenseSupport), intellisenseSupport);

				// AutoCompletion
				var autoCompletionSupportFactory = new AutoCompletionSupportFactory(m_WorkingContext);
				var autoCompletionSupport = autoCompletionSupportFactory.Create(m_CodeBlock);
				InitializeAutoCompletionSupport(autoCompletionSupport);
				LanguageServiceContainer.AddService(typeof(IAutoCompletionSupportInternal), autoCompletionSupport);
			}

			RegisterPropertyPageSelectionFactory();

			LanguageServiceContainer.AddService (typeof (IBlockLocation), new BlockLocation (m_CodeBlock, m_WorkingContext));

			// Override access to online block when service is present + indicates that we are handling an online block.
			LanguageServiceContainer.AddService(NameProvider.IsOnlineBlockServiceName, m_CodeBlock is IOnlineBlock);

			var isLibGlobalBlock = m_WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.SharedLibrary;
			LanguageServiceContainer.AddService(NameProvider.IsLibraryBlock, isLibGlobalBlock);
			LanguageServiceContainer.AddService(NameProvider.IsInCompareMode, IsInCompareMode);

			LanguageServiceContainer.AddService(typeof(IEditorState), m_EditorState);

		    m_ClipboardHook = new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.ClipboardHook.ClipboardHook(m_WorkingContext.DlcManager, m_CodeBlock.CoreObject);
            LanguageServiceContainer.AddService(typeof(IEditorClipboardHook), m_ClipboardHook);

			// Supply the OpenMode also for the editor's views.
			DisplaySettings["KnowHowProtected"] = (m_OpenMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Protected);

			// Online specific creations
			if (! IsPrinting)
			{
				LanguageServiceContainer.AddService(typeof (IOfflineOnlineStatus), m_CodeBlock.CoreObject.GetService<IOfflineOnlineStatus> ());

                CreateAndAddOnlineManagerToLanguageserviceContainer();

				if (KindOfBlock != BlockKind.Library)
				{
					CreateAndAddOnlineInterlockToLanguageserviceContainer();

					// Modify, force and monitor handlers exist only for offline, non-library
					// blocks; UnregisterCodeBlock disposes them.
					if (! m_CodeBlock.IsOnlineBlock())
					{
						m_ModifyOperand = CreateModifyOperand();
						m_ServiceContainer.AddService(typeof(IModifyOperand), m_ModifyOperand);

						m_ForceOperand = CreateForceOperand();
						m_ServiceContainer.AddService(typeof(IForceOperand), m_ForceOperand);

						m_MonitorHandler = CreateMonitorHandler();
						m_ServiceContainer.AddService(typeof(IMonitorHandler), m_MonitorHandler);
					}
				}
                
                // The mediator must exist before the block interface, ident and block
                // subscriptions that use it.
                RegisterNotificationMediator();
                RegisterBlockInterfaceNotifications ();

                RegisterIdentNotifications (false);
				RegisterBlockNotifications ();

				//consistency manager stuff
				RegisterConsistencyManager();
			} // if

			// Runs whether printing or not; it only acts when a monitor loop service is available.
			RegisterMonitoringLoopDebugJobHandler();
			#endregion
		} // RegisterCodeBlock

		protected virtual void RegisterMonitoringLoopDebugJobHandler()
		{
			// Nothing is created when the container has no IMonitorLoopService.
			var monitorLoopService = GetMonitorLoopService();
			if (monitorLoopService != null)
			{
				m_MonitoringLoopDebugJobHandler = new MonitoringLoopDebugJobHandler(monitorLoopService, m_OnlineManager);
				m_MonitoringLoopDebugJobHandler.RegisterToEvents();
			} // if
		}

		private IMonitorLoopService GetMonitorLoopService()
		{
			var service = LanguageServiceContainer.GetLanguageService(typeof(IMonitorLoopService));
            return service as IMonitorLoopService;
		}

		/// <summary>
		/// Library blocks get a stub online manager and an immediate read-only refresh. Other
		/// blocks get the derived editor's online manager plus its debug device service. Both are
		/// published as IOnlineManager.
		/// </summary>
		protected virtual void CreateAndAddOnlineManagerToLanguageserviceContainer()
		{
			if (KindOfBlock == BlockKind.Library)
			{
				m_OnlineManager = CreateOnlineManagerStub();

                // When creating the OnlineManagerStub and trying to bypass online usage, this is needed as the ReadOnly value can depend on the containing values.
                UpdateReadOnly();
			}
			else
			{
				m_OnlineManager = CreateOnlineManager();

				LanguageServiceContainer.AddService(typeof(IDebugDevice), m_OnlineManager.Device.DebugDevice);
			}

			LanguageServiceContainer.AddService(typeof(IOnlineManager), m_OnlineManager);
		} // CreateAndAddOnlineManagerToLanguageserviceContainer

        /// <summary>
        /// Creates the online manager stub used when online connection is forbidden due to library block editing.
        /// </summary>
        protected virtual IOnlineManager CreateOnlineManagerStub()
        {
            return new OnlineManagerStub();
        }

        /// <summary>
        /// Derived editors create the real online manager for non-library blocks.
        /// </summary>
        protected abstract IOnlineManager CreateOnlineManager();

		private void CreateAndAddOnlineInterlockToLanguageserviceContainer()
		{
			m_OnlineInterlock = CreateOnlineInterlock();

			LanguageServiceContainer.AddService(typeof(IOnlineInterlock), m_OnlineInterlock);
		} // CreateAndAddOnlineInterlockToLanguageserviceContainer

	    private IOnlineInterlock CreateOnlineInterlock()
		{
			// Uses the breakpoint service registered earlier in RegisterCodeBlock. Without one, a
			// no-breakpoint interlock is used; otherwise the online manager's device type chooses
			// between the plus and the classic interlock.
			var breakpointService = m_ServiceContainer.GetLanguageService<IBreakpointService> ();
			if( breakpointService == null )
			{
				return new NoBreakpointserviceInterlock ();
			}

			return OnlineManager.Device.IsPlusDevice ? new PlusInterlock( breakpointService, OnlineManager ) : (IOnlineInterlock) new ClassicInterlock( breakpointService, OnlineManager );
		} // CreateOnlineInterlock

		/// <summary>
		/// Hook for derived editors to configure auto-completion before it is published.
		/// </summary>
		protected virtual void InitializeAutoCompletionSupport (IAutoCompletionSupportInternal support)
		{
		} // InitializeAutoCompletionSupport

		/// <summary>
		/// The base intellisense support is bound to the working context and the block's core
		/// object.
		/// </summary>
		protected virtual IIntellisenseSupport InitializeIntellisense()
		{
			var intellisense = new BlockEditorIntellisenseSupport ();
			intellisense.WorkingContext = m_WorkingContext;
			intellisense.ReferenceBlock = m_CodeBlock.CoreObject;

			return intellisense;
		} // InitializeIntellisense

		#region OpenModeProvider

		/// <summary>
		/// Set in RegisterCodeBlock and read by DetermineRelevantOpenMode.
		/// </summary>
		private IOpenModeProvider m_OpenModeProvider;

		/// <summary>
		/// The editor is informed after the automated adaption has been executed.
		/// </summary>
		private void OpenModeProviderOpenModeChanged(object sender, EventArgs e)
		{
			// When the arguments are OpenModeChangedEventArgs, InUpdateBL is passed on as the
			// abort flag; any other arguments mean no abort.
			var changeArgs = e as OpenModeChangedEventArgs;

			if( changeArgs != null )
			{
				HandleOpenModeChanged( changeArgs.InUpdateBL );
				return;
			}

			HandleOpenModeChanged(false);
		}

		/// <summary>
		/// Re-reads the open mode and reacts only to a state change. Entering or leaving Protected
		/// runs OnKnowHowChanged and updates the property page texts. Entering Repository closes
		/// the editor frame asynchronously. Any other change, for example one into ReadOnly, only
		/// calls UpdateReadOnly. OpenModeChanged is raised in every case.
		/// </summary>
		private void HandleOpenModeChanged( bool duringAbort )
		{
			var oldOpenMode = m_OpenMode;

			// Try to find the current selected mode again to register notifications. As we don't know the reason for the notification
			// the current open mode must be determined.
			m_OpenMode = DetermineRelevantOpenMode();

			if (oldOpenMode.State != m_OpenMode.State)
			{
				if ((oldOpenMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Protected) || (m_OpenMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Protected))
				{
                    OnKnowHowChanged( duringAbort );

					if( m_PropertyPageSelectionFactory != null )
					{
						m_PropertyPageSelectionFactory.ProvideTexts = ! m_CodeBlock.IsKnowHowProtected;
					} // if
				}
				else if (m_OpenMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Repository)
				{
                    // Close the view (and editor).
				    ((ISynchronizeInvoke)BlockEditorControlBase).BeginInvoke( (Action)CloseEditorFrame, new object [0] );
				}
				else
				{
				    UpdateReadOnly();
				}
			}

            OnOpenModeChanged(EventArgs.Empty);
		}

		/// <summary>
		/// With no list, or exactly one mode, the provider's current mode is used. With several,
		/// the first Protected or ReadOnly mode wins, so a list of an editable mode and a ReadOnly
		/// mode yields the ReadOnly one. An empty list, or one without such modes, also falls back
		/// to the current mode.
		/// </summary>
		private IOpenMode DetermineRelevantOpenMode()
		{
			// There is no relevant way to handle several open modes which are available at the same time.
			IEnumerable<IOpenMode> openModes = m_OpenModeProvider.GetAvailableOpenModes();

			if( (openModes == null) || (openModes.Count () == 1) )
			{
				return m_OpenModeProvider.GetOpenMode();
			} // if

			IOpenMode relevantOpenMode = null;

			foreach( IOpenMode openMode in m_OpenModeProvider.GetAvailableOpenModes() )
			{
				if( (openMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Protected) || (openMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.ReadOnly) )
				{
					relevantOpenMode = openMode;
					break;
				}
			}

			if( relevantOpenMode == null )
			{
				return m_OpenModeProvider.GetOpenMode();
			} // if

			return relevantOpenMode;
		} // DetermineRelevantOpenMode

		#endregion

		/// <summary>
		/// Mirrors RegisterCodeBlock. Published services and block event handlers are removed, and
		/// the clipboard hook and online helpers disposed. Subscriptions are dropped before the
		/// block is closed and the mediator disposed. Then the ident manager, consistency manager
		/// and monitoring loop handler are released.
		/// </summary>
		private void UnregisterCodeBlock()
		{
			m_ServiceContainer.RemoveService("CodeBlockData");
			m_ServiceContainer.RemoveService("CodeBlockRef");
			m_ServiceContainer.RemoveService(typeof (ICodeBlock));

			m_CodeBlock.CanModifyProperties -= CodeBlock_CanModifyProperties;
			m_CodeBlock.CanDownload -= CodeBlock_CanDownload;
			m_CodeBlock.FlushContents -= CodeBlock_FlushContents;
			SplNotificationArranger.UnsubscribeFromOpenModeProviderNotification(m_CodeBlock.CoreObject);

			m_ServiceContainer.RemoveService(typeof(IBreakpointService));
			UnregisterFeedbackService();
			UnregisterPropertyPageSelectionFactory();
			LanguageServiceContainer.RemoveService(typeof(IBlockLocation));
			LanguageServiceContainer.RemoveService(NameProvider.IsOnlineBlockServiceName);
			LanguageServiceContainer.RemoveService(NameProvider.IsLibraryBlock);
			LanguageServiceContainer.RemoveService(typeof(IUndoState));
            LanguageServiceContainer.RemoveService(typeof(IMlcMapper));

		    if (m_ClipboardHook != null)
		    {
                m_ClipboardHook.Dispose();
                m_ClipboardHook = null;
		    }
            LanguageServiceContainer.RemoveService(typeof(IEditorClipboardHook));

			if (! m_CodeBlock.IsOnlineBlock())
			{
				LanguageServiceContainer.RemoveService (typeof(IIntellisenseSupport));
			} // if

			var coreObjectEvents = m_CodeBlock.CoreObject as ICoreObjectEvents;
			if (coreObjectEvents != null)
			{
				coreObjectEvents.ObjectChangedEvent -= CodeBlock_CoreObjectChanged;
			}

			if (m_ModifyOperand != null)
			{
				m_ModifyOperand.Dispose();
				m_ModifyOperand = null;
				LanguageServiceContainer.RemoveService(typeof(IModifyOperand));
			}

			if (m_ForceOperand != null)
			{
				m_ForceOperand.Dispose();
				m_ForceOperand = null;
				LanguageServiceContainer.RemoveService(typeof(IForceOperand));
			}

			if (m_MonitorHandler != null)
			{
				m_MonitorHandler.Dispose();
				m_MonitorHandler = null;
				LanguageServiceContainer.RemoveService(typeof(IMonitorHandler));
			}

			if (m_OnlineManager != null)
			{
				m_OnlineManager.Dispose();
				m_OnlineManager = null;
			}

            UnregisterBlockNotifications();
			UnregisterBlockInterfaceNotifications ();
			UnregisterIdentNotifications();

			// Closed only after its subscriptions are gone.
			m_CodeBlock.Close();
            UnregisterNotificationMediator();

			UnregisterIdentManager();

			UnregisterConsistencyManager();

			UnregisterMonitoringLoopDebugJobHandler();
		} // UnregisterCodeBlock

		private void UnregisterMonitoringLoopDebugJobHandler()
		{
			if (m_MonitoringLoopDebugJobHandler != null)
			{
				m_MonitoringLoopDebugJobHandler.UnregisterFromEvents();
				m_MonitoringLoopDebugJobHandler = null;
			}
		}

		#endregion RegisterCodeBlock

		#region Block Notification

		/// <summary>
		/// A second call returns early, and library blocks are skipped. Otherwise block changes are
		/// subscribed immediately on Changed and delayed on LateChanged.
		/// </summary>
		private void RegisterBlockNotifications()
		{
			if (m_BlockSubscriptions != null)
			{
				return;
			}

		    if (KindOfBlock == BlockKind.Library)
		    {
		        // In library mode the block changed notification handling would run into an exception, so it is not registered.
		        return;
            }
			m_BlockSubscriptions = new SubscriptionCollection<int>
            {
                NotificationMediator.SubscribeForIecplObject(Automation.ObjectFrame.Notification.NotificationType.Changed,
                    IecplObjectChangeTypes.AllExceptReadOnlyOrModified, IecplObject, BlockChangedNotificationHandler, NotificationBehavior.InvokeImmediate),

				NotificationMediator.SubscribeForIecplObject(Automation.ObjectFrame.Notification.NotificationType.LateChanged,
					IecplObjectChangeTypes.AllExceptReadOnlyOrModified, IecplObject, BlockChangedNotificationHandler, NotificationBehavior.InvokeDelayed)
            };
        } // RegisterBlockNotifications

		private void UnregisterBlockNotifications()
		{
            if (m_BlockSubscriptions == null)
            {
                return;
            }

            m_BlockSubscriptions.Unsubscribe();
			m_BlockSubscriptions = null;
		} // UnregisterBlockNotifications

		#endregion

		#region Block Interface Notification

		private void RegisterBlockInterfaceNotifications ()
		{
		    if (KindOfBlock == BlockKind.Library)
		    {
		        return;
            }
			// Library blocks get no interface subscription; other blocks get one immediate
			// subscription for normal, interface and extended changes.
			this.m_BlockInterfaceSubscription = NotificationMediator.SubscribeForBlockInterface(Automation.ObjectFrame.Notification.NotificationType.Changed,
				BlockInterfaceChangeType.Normal | BlockInterfaceChangeType.Interface | BlockInterfaceChangeType.Extended, BlockInterfaceChangedNotificationHandler,
				NotificationBehavior.InvokeImmediate);
		} // RegisterBlockInterfaceNotifications

		private void UnregisterBlockInterfaceNotifications ()
		{
			if (this.m_BlockInterfaceSubscription == null)
			{
				return;
			}

			this.m_BlockInterfaceSubscription.Unsubscribe();
			this.m_BlockInterfaceSubscription = null;
		} // UnregisterBlockInterfaceNotifications

		#endregion

		#region IdentConsistencyManager

		/// <summary>
		/// Online blocks get the null variant of the consistency manager; other blocks load the
		/// shared one by DLC id.
		/// </summary>
		private IIdentConsistencyManager GetConsistencyManager()
		{
			if (m_CodeBlock.IsOnlineBlock())
			{
				return new NullIdentConsistencyManager();
			} // if

			return WorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
		}

        /// <summary>
        /// A missing manager is fatal; the change handler is attached before BeginEdit is called
        /// for the block.
        /// </summary>
        private void RegisterConsistencyManager()
		{
			IIdentConsistencyManager consistencyManager = GetConsistencyManager();
			if (consistencyManager == null)
			{
				throw new InvalidOperationException ("Could not load consistency manager.");
			}

			m_ConsistencyManager = consistencyManager;
			m_ConsistencyManager.ConsistencyChanged += IdentConsistencyManager_ConsistencyChanged;

			m_ConsistencyManager.BeginEdit(IecplObject);
		}

        /// <summary>
        /// Detaches the handler, ends editing for the block and calls
        /// RemoveUndoKhpInconsistencyFlag; it does nothing when no manager is registered.
        /// </summary>
        private void UnregisterConsistencyManager()
		{
			if (m_ConsistencyManager != null)
			{
				m_ConsistencyManager.ConsistencyChanged -= IdentConsistencyManager_ConsistencyChanged;

                m_ConsistencyManager.EndEdit(IecplObject);
				m_ConsistencyManager.RemoveUndoKhpInconsistencyFlag(IecplObject);

				m_ConsistencyManager = null;
			}
		}

         /// <summary>
        /// Fires the "CodeBlock Changed" event.
        /// </summary>
        private void FireCodeBlockChanged(ICoreObject oldCodeBlock, ICoreObject newCodeBlock)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave a null reference.
            var codeBlockChangedEvent = CodeBlockChanged;
            if (codeBlockChangedEvent != null)
            {
                codeBlockChangedEvent(this, new CodeBlockChangedEventArgs(oldCodeBlock, newCodeBlock));
            }
        }

        /// <summary>
        /// Fires the "CodeBlock Changing" event.
        /// </summary>
        private void FireCodeBlockChanging()
        {
            var codeBlockChangingEvent = CodeBlockChanging;
            if (codeBlockChangingEvent != null)
            {
                codeBlockChangingEvent(this, new CodeBlockChangingEventArgs());
            }
        }

        #endregion 

		#region other helper methods

		private ICoreObject GetFolderData(ICoreObject coreObject)
		{
			// Returns the folder linked as the aggregating folder; RegisterCodeBlock publishes it
			// as FolderData.
			return coreObject.GetLinkedObject(FolderElementData.AggregatingFolder);
		}

		/// <summary>
		/// Loads the modify handler, binds it to the block and wraps it with the default feedback
		/// context, so RegisterFeedbackService must have run first.
		/// </summary>
		private Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ModifyOperandWrapper CreateModifyOperand()
		{
			IModifyHandler handler = m_WorkingContext.DlcManager.LoadByDlcId<IModifyHandler>(DlcIds.Iecpl.Debug.ModifyHandler);
			handler.Init(this.m_CodeBlock.CoreObject);

            return new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ModifyOperandWrapper(handler, m_DefaultFeedbackContext);
		}

        /// <summary>
        /// Follows the same pattern as CreateModifyOperand, but without a feedback context.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ForceOperandWrapper CreateForceOperand()
        {
            IForceHandler handler = m_WorkingContext.DlcManager.LoadByDlcId<IForceHandler>(DlcIds.Iecpl.Debug.ForceHandler);
            handler.Init(m_CodeBlock.CoreObject);

            return new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ForceOperandWrapper(handler);
        }

		private IMonitorHandler CreateMonitorHandler()
		{
			IMonitorHandler handler = m_WorkingContext.DlcManager.LoadByDlcId<IMonitorHandler>(DlcIds.Iecpl.Debug.MonitorHandler);
			handler.Init(m_CodeBlock.CoreObject);

			return handler;
		}

		#endregion

		#endregion RegisterXxx, UnregisterXxx

		#endregion Additional methods

		#region Eventhandling

		#region IdentConsistencyManager_ConsistencyChanged

		/// <summary>
		/// Ignores the event while closing, after the manager has been unregistered, or when it
		/// names a different object; an event with no object applies to this block.
		/// </summary>
		private void IdentConsistencyManager_ConsistencyChanged(object sender, IdentConsistencyChangedEventArgs e)
		{
			// the "PropertyDialog" seems to cause troubles if an Idents-changes happens while the editor is closed.
			// Hence: if we're closing, decline the event...
			if (this.IsClosing)
			{
				return;
			}

			if (m_ConsistencyManager == null)
			{
				return;
			}

			if ((e.IecplObject != null) && (e.IecplObject != IecplObject))
			{
				return;
			}

			this.UpdateIdentConsistency();
		}
		#endregion IdentConsistencyManager_ConsistencyChanged

		#region CodeBlock_CanModifyProperties

		void CodeBlock_CanModifyProperties (object sender, CancelEventArgs e)
		{
			// Compare modes always veto, and MMC, MC, Lifelist and SD blocks veto in every mode.
			// The |= keeps a veto set by an earlier handler.
			bool cancel = (EditorMode != EditorMode.Normal);
			switch (KindOfBlock)
			{
				case BlockKind.MMC:        // fall through
				case BlockKind.MC:        // fall through
				case BlockKind.Lifelist:  // fall through
				case BlockKind.SD:        // fall through
					cancel = true;
					break;
			}
			e.Cancel |= cancel;
		}
		#endregion CodeBlock_CanModifyProperties

		#region CodeBlock_CanDownload

		void CodeBlock_CanDownload(object sender, CancelEventArgs e)
		{
			// Never cancels the download; in normal mode it only stops program status first.
			if (EditorMode == EditorMode.Normal)
			{
				StopProgramStatus();
			} // if
		} // CodeBlock_CanDownload

		private void CodeBlock_StartOverwrite(string reason)
		{
			CloseEditorFrame();
		}
		#endregion CodeBlock_CanDownload

		#region CodeBlock_CoreObjectChanged

		void CodeBlock_CoreObjectChanged( object sender, Siemens.Automation.ObjectFrame.Events.ObjectChangedEventArgs e )
		{
			// Only a change of the BlockDebugInformation attribute stops a running program status.
			if( e.Attribute == "BlockDebugInformation" && OnlineManager != null && OnlineManager.IsProgramStatusRunning )
			{
				OnlineManager.StopProgramStatus( ProgramStatusChangedReason.CheckSyntacticCorrectness );
			}
		}
		#endregion CodeBlock_CoreObjectChanged

		#region CodeBlock_FlushContents

		void CodeBlock_FlushContents()
		{
			// Lets the block request a flush of pending editor contents.
			FlushContents();
		}
		#endregion CodeBlock_FlushContents

		#endregion

		#region WorkingContext

		public IWorkingContext WorkingContext
		{
			get
			{
				return m_WorkingContext;
			} // get
		} // property WorkingContext

		#endregion

		#region IDlc - Members

		/// <summary>
		/// Returns false for a null context. Otherwise it stores the context and publishes the
		/// command processor, the command router and, when loadable, the undo manager. It also sets
		/// up the block location updater for Save As and registers three FLD services that share
		/// one lazily loaded DLC.
		/// </summary>
		public virtual bool Attach(IWorkingContext workingContext)
		{
			if( workingContext == null )
			{
				return false;
			}

			m_WorkingContext = workingContext;

			IDlcManager dlcManager = m_WorkingContext?.DlcManager;

			ICommandProcessor cp = (ICommandProcessor) dlcManager.Load( NameProvider.CommandProcessorDLCName, true );
			LanguageServiceContainer.AddService( typeof( ICommandProcessor ), cp );

			ICommandRouter cr = (ICommandRouter) dlcManager.Load( NameProvider.CommandRouterDLCName, true );
			LanguageServiceContainer.AddService( typeof( ICommandRouter ), cr );

            // The factory reads m_CodeBlock and m_WorkingContext when invoked, so it sees the
            // block that is current at that time.
            m_UpdateBlockLocation = new WhenProjectIsSavedAs_UpdateBlockLocation(LanguageServiceContainer, () => new BlockLocation(m_CodeBlock, m_WorkingContext));
            var primaryProjectManager = WorkingContext.DlcResolver.Get<IPrimaryProjectManager>();
            if (primaryProjectManager?.PrimaryProject != null)
            {
                // Attached only when a primary project exists at attach time.
                m_UpdateBlockLocation.Attach(primaryProjectManager.PrimaryProject);
            }

			IUndoManager undoManager = (IUndoManager)dlcManager.Load( NameProvider.UndoManagerDLCName );
			if( undoManager != null )
			{
				LanguageServiceContainer.AddService (typeof (IUndoManager), undoManager);
			}

			IFLDServiceProviderDlcInternal fldDlc = null;
			// The closure caches the DLC in fldDlc: whichever of the three services is requested
			// first loads it, and the other two return the same instance.
			Func<IFLDServiceProviderDlcInternal> getFldDlc = () =>
				fldDlc ?? (fldDlc = (IFLDServiceProviderDlcInternal)dlcManager.LoadByDlcId<IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc, true));

            LanguageServiceContainer.AddService(typeof(IFLGNetSerializerDlc), (c, n) => getFldDlc());
            LanguageServiceContainer.AddService(typeof(IPartLibProxyFactoryProvider), (c, n) => getFldDlc());
            LanguageServiceContainer.AddService(typeof (IFLDServicesForFLGDlc), (c, n) => getFldDlc());
			return true;
		}

		public virtual IDlc Clone(IWorkingContext workingContext)
		{
			// Cloning is not supported; null is returned for any context.
			return null;
		}

		public virtual void PostAttach()
		{
			// Must run before SetPayload, because OnCodeBlockSet uses the settings service.
			m_SettingsService = WorkingContext.DlcManager.LoadByDlcId<ISettingsService>(DlcIds.Platform.CommonServices.SettingsService, true);
		}

		public void PreDetach()
		{
            // nothing to do
		}

		public virtual void Detach()
		{
            // nothing to do
		}

		public PreDetachResults CanUnload
		{
			// This DLC always reports itself as not unloadable.
			get { return PreDetachResults.NotUnloadable; }
		}

		/// <summary>
		/// Return the type's name. (As necessary for IDlc)
		/// </summary>
		public string ClassName
		{
			get
			{
				return this.GetType().FullName;
			}
		}
		#endregion IDlc - Members
        #endregion Methods

	    #region Read-Only internal class
        
	    /// <summary>
	    /// Remembers whether it has made the block's property container read-only, so Set and Reset
	    /// act only on transitions. For example, Set, Set, Reset issues SetReadOnly(true) once and
	    /// SetReadOnly(false) once. Dispose resets, leaving the properties writable.
	    /// </summary>
	    internal sealed class BlockPropertiesReadonlyState : IDisposable
        {
            private readonly ICodeBlock m_CodeBlock;
            private bool m_ReadonlyModeIsSet;

            public BlockPropertiesReadonlyState(ICodeBlock codeBlock)
            {
                m_CodeBlock = codeBlock;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    Reset();
                }
            }

            public void Set()
            {
                if (m_ReadonlyModeIsSet)
                {
                    return;
                }

                m_ReadonlyModeIsSet = true;
                SetBlockPropertiesReadOnly(true);
            }

            public void Reset()
            {
                if (m_ReadonlyModeIsSet == false)
                {
                    return;
                }

                m_ReadonlyModeIsSet = false;
                SetBlockPropertiesReadOnly(false);
            }

            private void SetBlockPropertiesReadOnly (bool readOnly)
            {
	            // If the CoreObject is deleted, accessing the CoreObject leads to a NotFoundException.
	            // Without the protection against deleted objects, the editor would be closed with an error, without the ability to save the object in case of modification.
	            // Also, the received object should be not be modified, because it is deleted anyway.
	            if (m_CodeBlock?.CoreObject != null)
	            {
		            if (m_CodeBlock.CoreObject.IsDeleting || m_CodeBlock.CoreObject.IsDeleted)
		            {
			            return;
		            }
	            }

                // The property container is looked up for the block on each call; when none
                // exists, the call has no effect.
                IIecplPropertyContainer container = InternalUtilities.GetLanguageService<IIecplPropertyContainer>(m_CodeBlock);
                if (container != null)
                {
                    container.SetReadOnly(readOnly);
                }
            }
        }
        #endregion
	} // class BlockEditorLogicBase
} // namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
