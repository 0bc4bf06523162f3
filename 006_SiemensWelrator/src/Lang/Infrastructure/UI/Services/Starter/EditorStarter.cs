/*
 * Opens block editors in two ways: a single editor for one object, and a linked source/target pair
 * for comparing two objects. Each path first reuses an editor that is already open in the right
 * mode. Otherwise it asks the user to close a conflicting editor, builds an open-mode provider and
 * runs a fixed chain of checks that sets a failure hint. Editors that pass get a frame group, a
 * service container, command targets and undo registration, and are then registered through a
 * lifetime manager and initialized. The access-control object built from the call's arguments is
 * kept in a field between the open call and CreateEditor, which reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Win32;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Licensing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.MonitorLoop.Impl;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames.Legacy;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.Undo;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.Lang.BlockEditorFrame.Logic.Compare.Services.StartAndClose;

namespace Siemens.Welrator.Lang.Infrastructure.UI.Services.Starter
{
	public sealed class EditorStarter : IEditorStarter
	{
		/// <summary>
		/// Runs CheckEnvironment.Check once, before the first instance or static member is used. An
		/// exception thrown here surfaces as a TypeInitializationException, and the type stays
		/// unusable for the rest of the process.
		/// </summary>
		static EditorStarter()
		{
			CheckEnvironment.Check();
		}
		
		/// <summary>
		/// All 24 dependencies are required. Each null argument throws ArgumentNullException naming
		/// it before any field is assigned, so a constructed instance never holds a null
		/// dependency.
		/// </summary>
		internal EditorStarter(
			ICompareEditorRegistry compareEditorRegistry,
			IEditorRegistry editorRegistry,
			IViewManager viewManager,
			ILicenseController licenseController,
			IFeedbackContext feedbackContext,
			IEditorViewFrameFactory editorViewFrameFactory,
			ICompareEditorSynchronizer compareEditorSynchronizer,
			IOpenEditorContextPreprocessor openEditorContextPreprocessor,
			IArgumentDispatcher argumentDispatcher,
			IEditorInitializer editorInitializer,
			IEditorContextNameProvider editorContextNameProvider,
			IEditorOpenModeProviderFactory editorOpenModeProviderFactory,
			ICoreObjectOriginProvider originProvider,
			IEditorCommandProvider editorCommandProvider,
			IProjectOptionService projectOptionService,
			IMonitorLoopFactoryLoader monitorLoopLoader,
			ISplitterMover splitterMover,
			IToolbarUpdater toolbarUpdater,
			IUndoState undoStateService,
			ITopCommand topCommandService,
			IOnlinePersistenceAccess onlinePersistenceAccess,
			ICoreObjectValidator coreObjectValidator,
			IEntityNameProviderFactory entityNameProviderFactory,
			IIecplFacade iecplFacade)
		{
			if (compareEditorRegistry == null)
			{
				throw (new ArgumentNullException("compareEditorRegistry"));
			}
			if (editorRegistry == null)
			{
				throw (new ArgumentNullException("editorRegistry"));
			}
			if (viewManager == null)
			{
				throw (new ArgumentNullException("viewManager"));
			}
			if (licenseController == null)
			{
				throw (new ArgumentNullException("licenseController"));
			}
			if (feedbackContext == null)
			{
				throw (new ArgumentNullException("feedbackContext"));
			}
			if (editorViewFrameFactory == null)
			{
				throw (new ArgumentNullException("editorViewFrameFactory"));
			}
			if (compareEditorSynchronizer == null)
			{
				throw (new ArgumentNullException("compareEditorSynchronizer"));
			}
			if (openEditorContextPreprocessor == null)
			{
				throw (new ArgumentNullException("openEditorContextPreprocessor"));
			}
			if (argumentDispatcher == null)
			{
				throw (new ArgumentNullException("argumentDispatcher"));
			}
			if (editorInitializer == null)
			{
				throw (new ArgumentNullException("editorInitializer"));
			}
			if (editorContextNameProvider == null)
			{
				throw (new ArgumentNullException("editorContextNameProvider"));
			}
			if (editorOpenModeProviderFactory == null)
			{
				throw (new ArgumentNullException("editorOpenModeProviderFactory"));
			}
			if (originProvider == null)
			{
				throw (new ArgumentNullException("originProvider"));
			}
			if (editorCommandProvider == null)
			{
				throw (new ArgumentNullException("editorCommandProvider"));
			}
			if (projectOptionService == null)
			{
				throw (new ArgumentNullException("projectOptionService"));
			}
			if (monitorLoopLoader == null)
			{
				throw (new ArgumentNullException("monitorLoopLoader"));
			}
			if (splitterMover == null)
			{
				throw (new ArgumentNullException("splitterMover"));
			}
			if (toolbarUpdater == null)
			{
				throw (new ArgumentNullException("toolbarUpdater"));
			}
			if (undoStateService == null)
			{
				throw (new ArgumentNullException("undoStateService"));
			}
			if (topCommandService == null)
			{
				throw (new ArgumentNullException("topCommandService"));
			}
			if (onlinePersistenceAccess == null)
			{
				throw (new ArgumentNullException("onlinePersistenceAccess"));
			}
			if (coreObjectValidator == null)
			{
				throw (new ArgumentNullException("coreObjectValidator"));
			}
			if (entityNameProviderFactory == null)
			{
				throw (new ArgumentNullException("entityNameProviderFactory"));
			}
			if (iecplFacade == null)
			{
				throw (new ArgumentNullException("iecplFacade"));
			}
			
			m_CompareEditorRegistry = compareEditorRegistry;
			m_EditorRegistry = editorRegistry;
			m_ViewManager = viewManager;
			m_LicenseController = licenseController;
			m_FeedbackContext = feedbackContext;
			m_EditorViewFrameFactory = editorViewFrameFactory;
			m_CompareEditorSynchronizer = compareEditorSynchronizer;
			m_OpenEditorContextPreprocessor = openEditorContextPreprocessor;
			m_ArgumentDispatcher = argumentDispatcher;
			m_EditorInitializer = editorInitializer;
			m_EditorContextNameProvider = editorContextNameProvider;
			m_EditorOpenModeProviderFactory = editorOpenModeProviderFactory;
			m_OriginProvider = originProvider;
			m_EditorCommandProvider = editorCommandProvider;
			m_ProjectOptionService = projectOptionService;
			m_MonitorLoopFactoryLoader = monitorLoopLoader;
			m_SplitterMover = splitterMover;
			m_ToolbarUpdater = toolbarUpdater;
			m_UndoStateService = undoStateService;
			m_TopCommandService = topCommandService;
			m_OnlinePersistenceAccess = onlinePersistenceAccess;
			m_CoreObjectValidator = coreObjectValidator;
			m_EntityNameProviderFactory = entityNameProviderFactory;
			m_IecplFacade = iecplFacade;
		}

		/// <summary>
		/// Explicit interface entry point: rejects a null context, then delegates to the private
		/// overload, which assumes a non-null context.
		/// </summary>
		OpenCompareEditorResult IEditorStarter.OpenCompareEditor(OpenCompareEditorContext context)
		{
			if (context == null)
			{
				throw (new ArgumentNullException("context"));
			}

			return OpenCompareEditor(context);
		}

		/// <summary>
		/// Same guard as the compare entry point. The private OpenEditor is also called directly
		/// from CanOpenCompareEditor with a context built there, bypassing this check.
		/// </summary>
		OpenEditorResult IEditorStarter.OpenEditor(OpenEditorContext context)
		{
			if (context == null)
			{
				throw (new ArgumentNullException("context"));
			}
			
			return OpenEditor(context);
		}

		/// <summary>
		/// Rejects identical objects, reuses an already linked open pair, or else closes
		/// conflicting editors, creates and checks one open-mode provider per side, and builds the
		/// pair. The hint starts as Success and is passed by ref to the checks and the creation
		/// step, which overwrite it when they fail.
		/// </summary>
		private OpenCompareEditorResult OpenCompareEditor(
			OpenCompareEditorContext context)
		{
			OpenEditorResultHint hint = OpenEditorResultHint.Success;

			ICoreObject sourceCoreObject = context.SourceCoreObject;
			ICoreObject targetCoreObject = context.TargetCoreObject;
			IWorkingContext sourceWorkingContext = context.SourceWorkingContext;
			IWorkingContext targetWorkingContext = context.TargetWorkingContext;

			if (!CanOpenCompareEditor(
					sourceCoreObject,
					sourceWorkingContext,
					targetCoreObject,
					context.Arguments,
					ref hint))
			{
				return OpenCompareEditorResult.Failure(hint);
			}
			
			// handle already open editors
			IEditor sourceEditor = m_EditorRegistry.GetRegisteredEditor(sourceCoreObject);
			IEditor targetEditor = m_EditorRegistry.GetRegisteredEditor(targetCoreObject);

			// Reuse applies only when both objects already have editors in the matching compare
			// modes and the registry links the source editor to exactly this target editor. Any
			// other open editor falls through to the close prompt below.
			if ((sourceEditor != null) &&
					(targetEditor != null) &&
					(sourceEditor.Mode == EditorMode.CompareSource) &&
					(targetEditor.Mode == EditorMode.CompareTarget) &&
					(m_CompareEditorRegistry.GetLinkedCompareEditor(sourceEditor) == targetEditor ))
			{
				// Hands the existing pair to the synchronizer's Recheck before both are activated;
				// no new frames, providers or registrations are created on this path.
				m_CompareEditorSynchronizer.Recheck(sourceEditor, targetEditor);
				ActivateExistingEditor(sourceEditor);
				ActivateExistingEditor(targetEditor);

				return OpenCompareEditorResult.Success(sourceEditor, targetEditor);
			}

			// Both sides must be closed or absent. Because && short-circuits, if the user keeps
			// the source editor open, the target is never prompted.
			if (EnsureEditorForObjectIsClosed(sourceCoreObject, EditorMode.CompareSource) &&
					EnsureEditorForObjectIsClosed(targetCoreObject, EditorMode.CompareTarget))
			{
				// Stored in a field because CreateEditor reads it when filling each editor's
				// service container; both compare editors receive this one instance.
				m_EditorAccessControl =
					AcpSupport.CreateEditorAccessControl(context.Arguments);

				IEditorOpenModeProvider sourceOpenModeProvider =
					CreateEditorOpenModeProvider(sourceCoreObject, m_EditorAccessControl, EditorMode.CompareSource);

				// The target provider is created only when the source passes. Providers are
				// disposed here only on failure paths; on success each is disposed later by the
				// Closed handler that CreateEditor attaches to its editor's main frame.
				if (CanOpenEditorForObject(
						sourceCoreObject,
						sourceWorkingContext,
						sourceOpenModeProvider,
						EditorMode.CompareSource,
						ref hint))
				{
					IEditorOpenModeProvider targetOpenModeProvider =
						CreateEditorOpenModeProvider(targetCoreObject, m_EditorAccessControl, EditorMode.CompareTarget);

					if (CanOpenEditorForObject(
							targetCoreObject,
							targetWorkingContext,
							targetOpenModeProvider,
							EditorMode.CompareTarget,
							ref hint))
					{
						CompareEditorTuple editorTuple =
							CreateAndOpenCompareEditor(context, sourceOpenModeProvider, targetOpenModeProvider, ref hint);

						if (editorTuple != null)
						{
							return OpenCompareEditorResult.Success(editorTuple.SourceEditor, editorTuple.TargetEditor);
						}
					}

					// Reached when the target check fails or pair creation returns null, so the
					// target provider is released before the source one.
					targetOpenModeProvider.Dispose();
				}

				// Reached on every failure after the source provider was created, whether the
				// source check failed or a later target step did.
				sourceOpenModeProvider.Dispose();
			}
		
			return OpenCompareEditorResult.Failure(hint);
		}

		/// <summary>
		/// Rejects only a comparison of an object with itself. In that case the user is asked, and
		/// on Yes the object opens in a normal editor instead. The method still returns false, with
		/// the hint telling the caller which of the two outcomes happened.
		/// </summary>
		private bool CanOpenCompareEditor(
			ICoreObject sourceCoreObject,
			IWorkingContext sourceWorkingContext,
			ICoreObject targetCoreObject,
			NameObjectCollection arguments,
			ref OpenEditorResultHint hint)
		{
			if (sourceCoreObject.Equals(targetCoreObject))
			{
				MultiLanguageString title = new MultiLanguageString(
					"HeadingBlockCompareEditorCaption",
					typeof(GeneralResources));

				IFeedback feedback = new FeedbackBuilder().
					SetTitle(title).
					SetServiceId(BlockEditorFrameFeedback.ServiceId).
					SetMessageId(BlockEditorFrameFeedback.MessageIdCompareObjectsAreSame).
					SetDisplayStrategy(DisplayStrategy.AllowAbandon).
					Build();

				IMessageCell messageCell = feedback.Log(m_FeedbackContext);
				// Any confirmation result other than Yes leads to the plain same-objects hint
				// without opening anything.
				if (messageCell.ConfirmationResult == ConfirmationResult.Yes)
				{
					OpenEditorContext editorContext = new OpenEditorContext(
						sourceCoreObject,
						sourceWorkingContext,
						arguments);

					// The result of this normal open is discarded and does not change the compare
					// failure returned below. It also overwrites m_EditorAccessControl from the
					// same arguments.
					OpenEditor(editorContext);

					hint = OpenEditorResultHint.FailureCompareObjectsAreSameAndOpenedInSingleEditor;
				}
				else
				{
					hint = OpenEditorResultHint.FailureCompareObjectsAreSame;
				}
				
				return false;
			}

			return true;
		}

		/// <summary>
		/// Both editors live in one frame group. Creation and registration run inside the group's
		/// Init scope. Activation, lifetime registration, initialization and synchronization run
		/// after that scope is disposed, in that order, so both editors are initialized before they
		/// are synchronized.
		/// </summary>
		private CompareEditorTuple CreateAndOpenCompareEditor(
			OpenCompareEditorContext context,
			IEditorOpenModeProvider sourceOpenModeProvider,
			IEditorOpenModeProvider targetOpenModeProvider,
			ref OpenEditorResultHint hint)
		{
			// Uses the view manager this call returns when it is non-null, otherwise the injected
			// one; CreateAndOpenEditor makes the same choice.
			IViewManager viewManager = m_ViewManager.GetViewManagerForOnlineReadonlyAwareEditorsV14Hack();
			if (viewManager == null)
			{
				viewManager = m_ViewManager;
			}
			IEditorFrameGroup editorFrameGroup = viewManager.CreateEditorFrameGroup();
			// A null frame group is reported as insufficient resources. Nothing has been created
			// yet, so the caller only has to dispose the open-mode providers.
			if (editorFrameGroup == null)
			{
				hint = OpenEditorResultHint.FailureInsufficientResources;
				return null;
			}

			IEditor sourceEditor;
			IEditor targetEditor;
			using (editorFrameGroup.Init())
			{
				// One undo-support object, built from both core objects, is handed to both
				// editors.
				CompareViewUndoSupport viewUndoSupport = new CompareViewUndoSupport(
					m_EditorContextNameProvider,
					context.SourceCoreObject,
					context.TargetCoreObject);

				sourceEditor = CreateEditor(
					context.SourceCoreObject,
					context.SourceWorkingContext,
					context.Trigger,
					EditorMode.CompareSource,
					editorFrameGroup,
					viewUndoSupport,
					sourceOpenModeProvider);

				targetEditor = CreateEditor(
					context.TargetCoreObject,
					context.TargetWorkingContext,
					context.Trigger,
					EditorMode.CompareTarget,
					editorFrameGroup,
					viewUndoSupport,
					targetOpenModeProvider);

				RegisterCompareEditorCommandTarget(sourceEditor, targetEditor);
				RegisterCompareUndoSupport(sourceEditor, targetEditor);
			}

			// Only the source editor's main frame is activated here.
			sourceEditor.MainViewFrame.Activate(true);
			CompareEditorLifetimeManager compareEditorLifetimeManager = new CompareEditorLifetimeManager(
				m_CompareEditorRegistry,
				sourceEditor,
				targetEditor);

			// The lifetime manager receives the compare registry, not the plain editor registry
			// used for single editors.
			compareEditorLifetimeManager.RegisterAndAttach();

			// Both sides receive the same argument collection. Unlike a single open, no
			// PreInitialize, argument dispatch or PostInitialize runs for compare editors.
			m_EditorInitializer.Initialize(sourceEditor, context.Arguments);
			m_EditorInitializer.Initialize(targetEditor, context.Arguments);

			m_CompareEditorSynchronizer.SynchronizeCompareEditors(sourceEditor, targetEditor);

			return new CompareEditorTuple(sourceEditor, targetEditor);
		}

		/// <summary>
		/// Each editor gets its own CommandDispatcher, filled by the command provider and exposed
		/// as its ICommandTarget service. A CompareCommandDispatcher over both editors is then
		/// registered as background logic, with the four library and upgrade command ids below
		/// routed to the main editor.
		/// </summary>
		private void RegisterCompareEditorCommandTarget(IEditor sourceEditor, IEditor targetEditor)
		{
			CommandDispatcher sourceCommandTarget = new CommandDispatcher(sourceEditor);
			m_EditorCommandProvider.ProvideEditorCommands(sourceEditor, sourceCommandTarget);
			sourceEditor.AddService(typeof(ICommandTarget), sourceCommandTarget);

			CommandDispatcher targetCommandTarget = new CommandDispatcher(targetEditor);
			m_EditorCommandProvider.ProvideEditorCommands(targetEditor, targetCommandTarget);
			targetEditor.AddService(typeof(ICommandTarget), targetCommandTarget);

			CompareCommandDispatcher compareCommandDispatcher = new CompareCommandDispatcher(
				new ViewResponsibleCommandTarget(sourceEditor),
				new ViewResponsibleCommandTarget(targetEditor));
			compareCommandDispatcher.RouteToMainEditor("Application.Library.Global.DiscardVersion");
			compareCommandDispatcher.RouteToMainEditor("Application.Library.Global.ReleaseVersion");
			compareCommandDispatcher.RouteToMainEditor("IECPL.BlockEditorFrame.Instructions.UpgradeProject");
			compareCommandDispatcher.RouteToMainEditor("IECPL.BlockEditorFrame.Instructions.UpgradePlcProgram");

			// The source editor's frame group is the one both editors were created in, so this
			// registers the compare dispatcher once for the pair.
			sourceEditor.FrameGroup.RegisterEditorBackgroundLogic(compareCommandDispatcher);
		}

		/// <summary>
		/// Returns true when no editor is registered for the object or the user agrees to close it.
		/// Otherwise it leaves that editor open, logs an in-place already-open warning and returns
		/// false. The messages name the block by its plain name, or by its entity name path when it
		/// is a versioned block or master copy in a library and an IECPL object is found for it.
		/// </summary>
		private bool EnsureEditorForObjectIsClosed(ICoreObject coreObject, EditorMode editorMode)
		{
			// fast return
			IEditor editor = m_EditorRegistry.GetRegisteredEditor(coreObject);
			if (editor == null)
			{
				return true;
			}

			bool isClosed = false;
			ICoreAttributes coreAttrs = (ICoreAttributes)editor.CoreObject.GetAttributeSet(typeof(ICoreAttributes));

			string name = coreAttrs.Name;
			if ((m_CoreObjectValidator.IsVersionedBlockInLib(editor.CoreObject)) || (m_CoreObjectValidator.IsMasterCopyInLib(editor.CoreObject)))
			{
				Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = m_IecplFacade.GetIECPLObject(editor.CoreObject);
				if (iecplObject != null)
				{
					name = m_EntityNameProviderFactory.CreateEntityNameProvider(iecplObject).GetNamePath().ToString();
				}
			}

			string messageId = BlockEditorFrameFeedback.MessageIdAskToCloseOpenedBlock;
			// Example: opening in Normal mode while the top command id is exactly
			// Application.Library.EditInstance swaps the close prompt for the leave-compare-mode
			// message. Compare modes always get the close prompt.
			if ((editorMode == EditorMode.Normal) && (m_TopCommandService.CommandID == "Application.Library.EditInstance"))
			{
				messageId = BlockEditorFrameFeedback.MessageIdLeaveCompareMode;
			}

			MultiLanguageString title = new MultiLanguageString(
				"HeadingBlockCompareEditorCaption",
				typeof(GeneralResources));

			IFeedbackBuilder builder = new FeedbackBuilder().
					SetTitle(title).
					SetServiceId(BlockEditorFrameFeedback.ServiceId).
					SetMessageId(messageId).
					SetArguments(new object[] { name }).
					SetDisplayStrategy(DisplayStrategy.SelectiveAbandon);

			IFeedback feedback = builder.Build();
			IMessageCell messageCell = feedback.Log(m_FeedbackContext);
			// Only Yes closes the open editor; any other answer keeps it open and shows an
			// in-place warning that the block is already open.
			if (messageCell.ConfirmationResult == ConfirmationResult.Yes)
			{
				// The old editor is closed here, before the caller goes on to create a replacement
				// for the same object.
				editor.Close();
				isClosed = true;
			}

			if (isClosed == false)
			{
				MultiLanguageString alreadyOpenTitle = new MultiLanguageString(
				"HeadingBlockCompareEditorCaption",
				typeof(GeneralResources));

				IFeedbackBuilder builderAlreadyOpen = new FeedbackBuilder().
						SetTitle(alreadyOpenTitle).
						SetServiceId(BlockEditorFrameFeedback.ServiceId).
						SetMessageId(BlockEditorFrameFeedback.MessageIdAlreadyOpen).
						SetArguments(new object[] { name }).
						SetDisplayStrategy(DisplayStrategy.InPlaceWarningNoAbandon);

				IFeedback feedbackAlreadyOpen = builderAlreadyOpen.Build();
				feedbackAlreadyOpen.Log(m_FeedbackContext);
			}

			return isClosed;
		}

		/// <summary>
		/// Registers one undo context for the pair on the shared frame group. The id joins both
		/// object references; for example, references A and B give CompareEditor-A-B. The command
		/// id and objects come from the source editor's trigger only, and the command arguments
		/// stay empty, whereas the single-editor path copies the trigger's arguments.
		/// </summary>
		private void RegisterCompareUndoSupport(IEditor sourceEditor, IEditor targetEditor)
		{
			string id = string.Format(
				"CompareEditor-{0}-{1}",
				sourceEditor.CoreObject.GetObjectReference(),
				targetEditor.CoreObject.GetObjectReference());

			MultiLanguageString name = m_EditorContextNameProvider.CreateCompareEditorContextName(sourceEditor.CoreObject, targetEditor.CoreObject);
			Dictionary<string, string> commandArguments = new Dictionary<string, string>();

			RegisterUndoSupportParams parameters = new RegisterUndoSupportParams(
				id,
				name,
				sourceEditor.Trigger.CommandId,
				sourceEditor.Trigger.CommandObjects)
			{
				CommandArguments = commandArguments,
				CommandObjectsResolveErrorHandlingStrategy = CommandObjectsResolveErrorHandlingStrategy.Partial
			};

			sourceEditor.FrameGroup.RegisterUndoSupport(parameters);
		}

		/// <summary>
		/// Preprocesses the context, reuses a registered Normal-mode editor, or else closes any
		/// editor open for the object in another mode, builds and checks an open-mode provider,
		/// creates the editor and initializes it. A new editor goes through Initialize inside
		/// CreateAndOpenEditor, then PreInitialize, argument dispatch and PostInitialize. A reused
		/// editor gets only PreInitialize and argument dispatch.
		/// </summary>
		private OpenEditorResult OpenEditor(OpenEditorContext context)
		{
			OpenEditorResultHint hint = OpenEditorResultHint.Success;

			// The context is passed by ref, so every later step uses whatever context the
			// preprocessor leaves in the variable.
			m_OpenEditorContextPreprocessor.PreprocessOpenEditorContext(ref context);

			// handle already open editors
			IEditor editor = m_EditorRegistry.GetRegisteredEditor(context.CoreObject);
			// An editor registered in a compare mode is not reusable here. It falls through to the
			// close prompt, which is where the leave-compare-mode message can appear.
			if ((editor != null) && (editor.Mode == EditorMode.Normal))
			{
				ActivateExistingEditor(editor);
				m_EditorInitializer.PreInitialize(editor, context.Arguments);
				m_ArgumentDispatcher.DispatchArguments(editor, context.Arguments);

				return OpenEditorResult.Success(editor);
			}

			if (EnsureEditorForObjectIsClosed(context.CoreObject, EditorMode.Normal))
			{
				// Overwrites the value left by any earlier open; CreateEditor reads it during
				// CreateAndOpenEditor below.
				m_EditorAccessControl =
					AcpSupport.CreateEditorAccessControl(context.Arguments);

				// Schritt 1:
				// OpenModeProvider ermitteln und Rechte prüfen
				IEditorOpenModeProvider openModeProvider =
					CreateEditorOpenModeProvider(context.CoreObject, m_EditorAccessControl, EditorMode.Normal);

				if (CanOpenEditorForObject(
						context.CoreObject,
						context.WorkingContext,
						openModeProvider,
						EditorMode.Normal,
						ref hint))
				{
					IEditor createdEditor =
						CreateAndOpenEditor(context, openModeProvider, ref hint);

					if (createdEditor != null)
					{
						m_EditorInitializer.PreInitialize(createdEditor, context.Arguments);
						m_ArgumentDispatcher.DispatchArguments(createdEditor, context.Arguments);
						m_EditorInitializer.PostInitialize(createdEditor, context.Arguments);

						return OpenEditorResult.Success(createdEditor);
					}
				}

				// Reached when the checks fail or no frame group could be created. On success, the
				// provider is instead disposed when the editor's main frame closes.
				openModeProvider.Dispose();
			}

			return OpenEditorResult.Failure(hint);
		}

		/// <summary>
		/// Single-editor counterpart of CreateAndOpenCompareEditor. The frame group,
		/// ViewUndoSupport, command target, undo context and path navigator are set up inside the
		/// Init scope. After that, the main frame is activated, the editor is registered through
		/// the plain editor registry and initialized, and focus may then move to a child frame.
		/// </summary>
		private IEditor CreateAndOpenEditor(
			OpenEditorContext context,
			IEditorOpenModeProvider editorOpenModeProvider,
			ref OpenEditorResultHint hint)
		{
			IViewManager viewManager = m_ViewManager.GetViewManagerForOnlineReadonlyAwareEditorsV14Hack();
			if (viewManager == null)
			{
				viewManager = m_ViewManager;
			}
			IEditorFrameGroup editorFrameGroup = viewManager.CreateEditorFrameGroup();
			if (editorFrameGroup == null)
			{
				hint = OpenEditorResultHint.FailureInsufficientResources;
				return null;
			}

			IEditor editor;
			using (editorFrameGroup.Init())
			{
				IViewUndoSupport viewUndoSupport = new ViewUndoSupport(m_EditorContextNameProvider, context.CoreObject);

				editor = CreateEditor(
					context.CoreObject,
					context.WorkingContext,
					context.Trigger,
					EditorMode.Normal,
					editorFrameGroup,
					viewUndoSupport,
					editorOpenModeProvider);

				RegisterEditorCommandTarget(editor);
				RegisterUndoSupport(editor);
				// Only single editors get a path navigator; the compare path does not register
				// one.
				RegisterPathNavigator(editor);
			}
			
			editor.MainViewFrame.Activate(true);
			EditorLifetimeManager editorLifetimeManager = new EditorLifetimeManager(m_EditorRegistry, editor);
			editorLifetimeManager.RegisterAndAttach();

			m_EditorInitializer.Initialize(editor, context.Arguments);
			// Passes true because the main frame was activated just above, so this call can only
			// move focus to a split child frame.
			ActivateEditorFrame(editor, true);
			
			return editor;
		}
		
		/// <summary>
		/// With at least two view frames and the splitter at its maximum position, the last view
		/// frame is activated and the method returns. Otherwise the main frame is activated, unless
		/// the caller says it already is. Example: an existing editor with one frame, reached
		/// through ActivateExistingEditor, gets its main frame activated; an editor with three
		/// frames and a maximized splitter gets its third frame activated.
		/// </summary>
		private void ActivateEditorFrame(IEditor editor, bool mainframealreadyactivated)
		{
			if (editor.ViewFrames.Count >= 2)
			{
				if (m_SplitterMover.IsSplitterAtMaximumPosition(editor.MainViewFrame))
				{
					IViewFrame lastInplaceEditorChildFrame = editor.ViewFrames.LastOrDefault();
					if (lastInplaceEditorChildFrame != null)
					{
						lastInplaceEditorChildFrame.Activate(true);

						return;
					}
				}
			}

			if (!mainframealreadyactivated)
			{
				editor.MainViewFrame.Activate(true);
			}
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, which sets the matching hint.
		/// Only the deleted, library and denied cases also log user feedback. The library check
		/// applies to Normal mode only, so library objects still pass for compare modes. Openness
		/// mode returns true before the license check is reached.
		/// </summary>
		private bool CanOpenEditorForObject(
			ICoreObject coreObject,
			IWorkingContext workingContext,
			IEditorOpenModeProvider editorOpenModeProvider,
			EditorMode editorMode,
			ref OpenEditorResultHint hint)
		{

			// The open-mode provider was already created by the caller, which disposes it on this
			// false result.
			if (coreObject == null)
			{
				hint = OpenEditorResultHint.FailureUnspecific;
				return false;
			}

			// Prüfung, ob der Baustein aus dem Online-Projekt geöffnet wird, und prüfen, ob es erlaubt ist.
			if (this.IsCoreObjectFromOnline(coreObject) && this.IsOnlinePersistenceDenied(workingContext))
			{
				hint = OpenEditorResultHint.FailureObjectIsFromDeniedOnlinePersistence;
				return false;
			}

			// Prüfung, ob der Baustein gelöscht wurde.
			if (coreObject.IsDeleted)
			{
				LogFeedbackCoreObjectDeleted();
				hint = OpenEditorResultHint.FailureObjectIsDeleted;
				return false;
			}

			// Prüfung, ob der Baustein schreibgeschützt geöffnet wird, weil er in der Bibliothek liegt.
			// Gilt nicht für Compare-Editoren.
			if ((this.IsCoreObjectFromLibrary(coreObject)) && (editorMode == EditorMode.Normal))
			{
				this.LogFeedbackOpenLibraryBlock();
				hint = OpenEditorResultHint.FailureObjectIsFromLibrary;
				return false;
			}

			// Prüfung, ob das Öffnen wegen fehlender Rechte verweigert wird
			var openMode = editorOpenModeProvider.GetOpenMode();
			// For a Denied state, the open mode itself produces the user message before the method
			// fails.
			if (openMode.State == Siemens.Welrator.PlcLanguages.BlockLogic.OpenMode.Denied)
			{
				this.LogFeedbackCoreObjectDeniedByOpenModeProvider(openMode);
				hint = OpenEditorResultHint.FailureOpenDenied;
				return false;
			}

			// Prüfung ob sich der PLC im Openness-Mode befindet
			if (Siemens.Welrator.PlcLanguages.BlockLogic.OpnsStaticHelper.IsOpennessModeActive(workingContext))
			{
				return true;
			}
			// Prüfung auf Lizenz
			else if (!m_LicenseController.HasValidLicense(coreObject, workingContext))
			{
				hint = OpenEditorResultHint.FailureLicenseIsMissing;
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// True when the online-persistence access service does not allow the working context. It
		/// is only consulted for objects whose origin is the online project.
		/// </summary>
		private bool IsOnlinePersistenceDenied(IWorkingContext workingContext)
		{
			bool isAllowed = m_OnlinePersistenceAccess.IsAllowed(workingContext);
			return !isAllowed;
		}

		/// <summary>
		/// The open mode passes its descriptor to a message creator bound to the shared feedback
		/// context, so the reason shown comes from the open mode rather than a fixed message id.
		/// </summary>
		private void LogFeedbackCoreObjectDeniedByOpenModeProvider(Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider.IOpenMode openMode)
		{
			openMode.HandleDescriptorWith(new Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider.OpenModeMessageCreator(m_FeedbackContext, DisplayStrategy.SelectiveAbandon));
		}

		/// <summary>
		/// The origin is looked up on every call; IsCoreObjectFromLibrary and CreateEditor ask the
		/// same provider separately.
		/// </summary>
		private bool IsCoreObjectFromOnline(ICoreObject coreObject)
		{
			var origin = m_OriginProvider.GetOrigin(coreObject);
			if (origin == CoreObjectOrigin.OnlineProject)
			{
				return true;
			}
			return false;
		}

		private bool IsCoreObjectFromLibrary(ICoreObject coreObject)
		{
			var origin = m_OriginProvider.GetOrigin(coreObject);
			return origin == CoreObjectOrigin.Library;
		}

		/// <summary>
		/// Logs the library-block message for a library object opened in Normal mode. No answer is
		/// read, and the caller fails regardless.
		/// </summary>
		private void LogFeedbackOpenLibraryBlock()
		{
			IFeedbackBuilder feedbackBuilder = new FeedbackBuilder()
				.SetTitle(new MultiLanguageString("Msg_OpenLibraryBlock_Title", typeof(FeedbackResources)))
				.SetServiceId(BlockEditorFrameFeedback.ServiceId)
				.SetMessageId(BlockEditorFrameFeedback.MessageIdOpenLibraryBlock)
				.SetDisplayStrategy(DisplayStrategy.SelectiveAbandon);

			IFeedback feedback = feedbackBuilder.Build();
			feedback.Log(m_FeedbackContext);
		}

		/// <summary>
		/// Logs the block-not-available message for a deleted object. As with the library message,
		/// its answer is not read.
		/// </summary>
		private void LogFeedbackCoreObjectDeleted()
		{
			IFeedbackBuilder feedbackBuilder = new FeedbackBuilder()
				.SetTitle(new MultiLanguageString("Msg_BlockNotAvailable_Title", typeof(FeedbackResources)))
				.SetServiceId(BlockEditorFrameFeedback.ServiceId)
				.SetMessageId(BlockEditorFrameFeedback.MessageIdBlockNotAvailable)
				.SetDisplayStrategy(DisplayStrategy.SelectiveAbandon);

			IFeedback feedback = feedbackBuilder.Build();
			feedback.Log(m_FeedbackContext);
		}

		/// <summary>
		/// Existing editors pass false, so their main frame is activated whenever no split child
		/// frame takes focus.
		/// </summary>
		private void ActivateExistingEditor(IEditor editor)
		{
			ActivateEditorFrame(editor, false);
		}

		/// <summary>
		/// Builds an editor-level service container whose parent is the block-level container for
		/// the object, and fills it with the provider, feedback context, current access control,
		/// project options, a state store for this mode, a monitor loop and the undo support. The
		/// view frames are then created from a payload holding that container and added back into
		/// it. The editor is constructed with no capabilities, and disposal of the provider and
		/// frames is tied to its main frame closing.
		/// </summary>
		private IEditor CreateEditor(
			ICoreObject coreObject, 
			IWorkingContext workingContext, 
			IEditorTrigger trigger, 
			EditorMode editorMode, 
			IEditorFrameGroup editorFrameGroup, 
			IViewUndoSupport viewUndoSupport, 
			IEditorOpenModeProvider editorOpenModeProvider)
		{
			// The container id includes the editor mode, so the source and target editors of a
			// compare pair get differently named containers.
			string serviceContainerId = StringExtensions.FormatWith("{0}EditorServiceContainer", new object[] { editorMode });
			LanguageServiceContainer editorServices = new LanguageServiceContainer(serviceContainerId);

			ILanguageServiceContainer blockServices = BlockLogicLanguageServiceContainer.Create(coreObject);
			editorServices.ParentServiceContainer = blockServices;

			editorServices.AddLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider.IOpenModeProvider>(editorOpenModeProvider);
			editorServices.AddLanguageService(m_FeedbackContext);
			// This is the only reader of m_EditorAccessControl; both open paths assign it before
			// any editor is created.
			editorServices.AddLanguageService(m_EditorAccessControl);
			editorServices.AddLanguageService(m_ProjectOptionService);
			

			var factory = new EditorStateStoreFactory(m_ProjectOptionService, new ContextProvider());
			var editorStateStore = factory.CreateFor(editorMode);
			editorServices.AddLanguageService(editorStateStore);

			// A monitor-loop factory is requested per editor for this working context, and a
			// service is then created from it for this object.
			IMonitorLoopFactory monitorLoopFactory = m_MonitorLoopFactoryLoader.CreateFactory(workingContext);
			IMonitorLoopService monitorLoopService = monitorLoopFactory.Create(coreObject);
			editorServices.AddLanguageService(monitorLoopService);
			editorServices.AddLanguageService(viewUndoSupport);

			EditorPayload editorPayload = new EditorPayload(coreObject, workingContext, editorServices);

			EditorViewFrameCollection editorViewFrames =
				m_EditorViewFrameFactory.CreateEditorViewFrames(editorPayload, editorMode, editorFrameGroup);
			// Added after creation because the frames are built from the payload that already
			// holds this container.
			editorServices.AddService(typeof(EditorViewFrameCollection), editorViewFrames);

			var coreObjectOrigin = m_OriginProvider.GetOrigin(coreObject);

			editorServices.AddLanguageService(m_ToolbarUpdater);
			editorServices.AddLanguageService(m_UndoStateService);

			IEditorAdaptionSession editorAdaptionSession = new EditorAdaptionSession();
			editorServices.AddLanguageService(editorAdaptionSession);

			var editor = new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.Editor(
				coreObject,
				coreObjectOrigin,
				workingContext,
				trigger,
				editorServices,
				editorViewFrames,
				EditorCapabilities.None,
				editorMode,
				editorFrameGroup,
				CoreExtensionFacade.Instance,
				IecplUtilitiesFacade.Instance);


			// Both hooks run on the main frame's first Closed event, so the provider and the
			// frames are released together with the editor's main frame.
			AttachEditorOpenModeProviderToEditor(editorOpenModeProvider, editor);

			AttachEditorViewFramesToEditor(editorViewFrames, editor);

			return editor;
		}

		/// <summary>
		/// The handler variable is declared as null first so the delegate can refer to itself and
		/// unsubscribe. This makes the disposal run once even if Closed fires again.
		/// </summary>
		private static void AttachEditorOpenModeProviderToEditor(IEditorOpenModeProvider editorOpenModeProvider, IEditor editor)
		{
			EventHandler closedHandler = null;
			closedHandler = delegate(object sender, EventArgs e)
			{
				editor.MainViewFrame.Closed -= closedHandler;
				editorOpenModeProvider.Dispose();
			};

			editor.MainViewFrame.Closed += closedHandler;
		}

		/// <summary>
		/// Same self-removing pattern as above, disposing the view frame collection instead of the
		/// open-mode provider.
		/// </summary>
		private static void AttachEditorViewFramesToEditor(EditorViewFrameCollection editorViewFrames, IEditor editor)
		{
			EventHandler closedHandler = null;
			closedHandler = delegate(object sender, EventArgs e)
			{
				editor.MainViewFrame.Closed -= closedHandler;
				editorViewFrames.Dispose();
			};

			editor.MainViewFrame.Closed += closedHandler;
		}

		/// <summary>
		/// Registers the undo context under the editor's own id and context name. Trigger arguments
		/// are copied into a new dictionary, so null trigger arguments become an empty dictionary
		/// rather than null. Command objects that cannot be resolved are handled with the Partial
		/// strategy.
		/// </summary>
		private void RegisterUndoSupport(IEditor editor)
		{
			MultiLanguageString name = m_EditorContextNameProvider.CreateEditorContextName(editor.CoreObject);

			Dictionary<string, string> commandArguments = new Dictionary<string, string>();
			if (editor.Trigger.CommandArguments != null)
			{
				commandArguments.AddRange(editor.Trigger.CommandArguments);
			}

			RegisterUndoSupportParams parameters = new RegisterUndoSupportParams(
				editor.Id,
				name,
				editor.Trigger.CommandId,
				editor.Trigger.CommandObjects)
			{
				CommandArguments = commandArguments,
				CommandObjectsResolveErrorHandlingStrategy = CommandObjectsResolveErrorHandlingStrategy.Partial
			};

			editor.FrameGroup.RegisterUndoSupport(parameters);
		}

		/// <summary>
		/// Unlike the compare path, the frame group's background logic here is a
		/// ServiceProviderAdapter over the editor itself, not a compare dispatcher.
		/// </summary>
		private void RegisterEditorCommandTarget(IEditor editor)
		{
			CommandDispatcher commandTarget = new CommandDispatcher(editor);
			m_EditorCommandProvider.ProvideEditorCommands(editor, commandTarget);
			editor.AddService(typeof(ICommandTarget), commandTarget);
			editor.FrameGroup.RegisterEditorBackgroundLogic(new ServiceProviderAdapter(editor));
		}

		/// <summary>
		/// Runs only when the main frame offers an IPathNavigator. The core object is cast directly
		/// to IBrowsable, so an object that does not implement it throws InvalidCastException.
		/// </summary>
		private static void RegisterPathNavigator(IEditor editor)
		{
			IPathNavigator pathNavigator = (IPathNavigator)editor.MainViewFrame.GetService(typeof(IPathNavigator));
			if (pathNavigator != null)
			{
				pathNavigator.Create((IBrowsable)editor.CoreObject);
			}
		}

		/// <summary>
		/// The editor mode is forwarded to the factory. Each call yields a separate provider that
		/// the caller owns and must dispose if opening fails.
		/// </summary>
		private IEditorOpenModeProvider CreateEditorOpenModeProvider(
			ICoreObject coreObject,
			IEditorAccessControl editorAccessControl,
			EditorMode editorMode)
		{	
			return m_EditorOpenModeProviderFactory.CreateOpenModeProvider(editorMode, coreObject, editorAccessControl);
		}

		/// <summary>
		/// Immutable pair returned by CreateAndOpenCompareEditor. Both editors are required, so a
		/// non-null tuple always carries two editors.
		/// </summary>
		private sealed class CompareEditorTuple
		{
			public CompareEditorTuple(IEditor sourceEditor, IEditor targetEditor)
			{
				if (sourceEditor == null)
				{
					throw new ArgumentNullException("sourceEditor");
				}
				if (targetEditor == null)
				{
					throw new ArgumentNullException("targetEditor");
				}

				m_SourceEditor = sourceEditor;
				m_TargetEditor = targetEditor;
			}

			public IEditor SourceEditor
			{
				get { return m_SourceEditor; }
			}

			public IEditor TargetEditor
			{
				get { return m_TargetEditor; }
			}

			private readonly IEditor m_SourceEditor;
			private readonly IEditor m_TargetEditor;
		}

		/// <summary>
		/// Dependencies are assigned once in the constructor, after the null checks there, and
		/// never change.
		/// </summary>
		private readonly ICompareEditorRegistry m_CompareEditorRegistry;
		private readonly IEditorRegistry m_EditorRegistry;
		private readonly IViewManager m_ViewManager;
		private readonly ILicenseController m_LicenseController;
		private readonly IFeedbackContext m_FeedbackContext;
		private readonly IEditorViewFrameFactory m_EditorViewFrameFactory;
		private readonly ICompareEditorSynchronizer m_CompareEditorSynchronizer;
		private readonly IOpenEditorContextPreprocessor m_OpenEditorContextPreprocessor;
		private readonly IArgumentDispatcher m_ArgumentDispatcher;
		private readonly IEditorInitializer m_EditorInitializer;
		private readonly IEditorContextNameProvider m_EditorContextNameProvider;
		private readonly IEditorOpenModeProviderFactory m_EditorOpenModeProviderFactory;
		private readonly ICoreObjectOriginProvider m_OriginProvider;
		private readonly IEditorCommandProvider m_EditorCommandProvider;
		private readonly IProjectOptionService m_ProjectOptionService;
		private readonly IMonitorLoopFactoryLoader m_MonitorLoopFactoryLoader;
		private readonly ISplitterMover m_SplitterMover;
		private readonly IToolbarUpdater m_ToolbarUpdater;
		private readonly IUndoState m_UndoStateService;
		private readonly ITopCommand m_TopCommandService;
		private readonly IOnlinePersistenceAccess m_OnlinePersistenceAccess;
		private readonly ICoreObjectValidator m_CoreObjectValidator;
		private readonly IEntityNameProviderFactory m_EntityNameProviderFactory;
		private readonly IIecplFacade m_IecplFacade;
		/// <summary>
		/// The only mutable field. It is reassigned, from that call's arguments, by each open
		/// attempt that gets past the close step, and it is read by CreateEditor. It is never
		/// reset, so it keeps the value from the last such attempt.
		/// </summary>
		private IEditorAccessControl m_EditorAccessControl;
	}
}
