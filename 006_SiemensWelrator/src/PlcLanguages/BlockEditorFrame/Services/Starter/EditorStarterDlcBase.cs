/*
 * Acts as a platform component that builds an IEditorStarter when attached and forwards every
 * IEditorStarter call to it. The sealed Attach creates a builder and lets the virtual
 * AssembleEditorStarter fill it in. Derived classes call the base method and then add their own
 * services. Only after that does it build the starter. The built starter is held in one field,
 * which stays null until Attach has run, so the forwarding members depend on that order.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
	using System;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.FrameApplication;
	using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
	using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
	using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames.Legacy;
	using Siemens.Welrator.Lang.Infrastructure.UI.Services.Starter;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
	using Siemens.Welrator.PlcLanguages.Utilities;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	/// <summary>
	/// Base class for DLCs that provide an editor starter.
	/// </summary>
	public abstract class EditorStarterDlcBase : DlcBase, IEditorStarter
	{
		#region Fields

		/// <summary>
		/// Set only in Attach. OpenEditor and OpenCompareEditor both forward to it.
		/// </summary>
		private IEditorStarter m_EditorStarter;

		#endregion

		#region Overrides of DlcBase

		/// <summary>
		/// Builds the editor starter when the component is attached.
		/// </summary>
		protected sealed override void Attach()
		{
			// The base Attach runs first, so loading other components and reaching WorkingContext
			// in AssembleEditorStarter happen after the base component is attached.
			base.Attach();

			var editorStarterBuilder = new EditorStarterBuilder();
			// A virtual call, so an override such as the code-block one adds its services before
			// Build is called.
			AssembleEditorStarter(editorStarterBuilder);

			// Whatever the builder produces becomes the single target for both open methods.
			m_EditorStarter = editorStarterBuilder.Build();
		}
		#endregion

		#region IEditorStarter

		/// <summary>
		/// Open an editor for a specific object in a working context.
		/// </summary>
		/// <param name="context">Open editor context</param>
		/// <returns>Opening clue result</returns>
		OpenEditorResult IEditorStarter.OpenEditor(OpenEditorContext context)
		{
			// The explicit interface implementation is reachable only through an IEditorStarter
			// reference, and it passes the context through unchanged.
			return m_EditorStarter.OpenEditor(context);
		}

		OpenCompareEditorResult IEditorStarter.OpenCompareEditor(OpenCompareEditorContext context)
		{
			return m_EditorStarter.OpenCompareEditor(context);
		}
		#endregion

		#region Framework

		/// <summary>
		/// Assembles the editor starter with services.
		/// </summary>
		/// <param name="editorStarterBuilder">
		/// The editor starter builder.
		/// </param>
		protected virtual void AssembleEditorStarter(EditorStarterBuilder editorStarterBuilder)
		{
			// Guards derived classes that call this base method directly with a null builder.
			if (editorStarterBuilder == null)
			{
				throw new ArgumentNullException(nameof(editorStarterBuilder));
			}

            // Platform and block-editor-frame services are loaded by their component ids. The
            // editor and compare-editor registries are loaded separately and set independently.
            var viewManager = LoadByDlcId<IViewManager>(DlcIds.Platform.FrameApplication.ViewManager);
			var editorRegistry = LoadByDlcId<IEditorRegistry>(BlockEditorFrameDlcIds.EditorRegistry);
			var compareEditorRegistry = LoadByDlcId<ICompareEditorRegistry>(BlockEditorFrameDlcIds.CompareEditorRegistry);
            var feedbackService = LoadByDlcId<IFeedbackService>(DlcIds.Platform.CommonServices.FeedbackService);
            // A new origin provider is created each time the starter is assembled.
            var originProvider = new CoreObjectOriginProvider();
            var activeEditorService = LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService);
			var undoStateService = LoadByDlcId<IUndoState>(FrameDlcIds.UndoState);
			var topCommandSevice = LoadByDlcId<ITopCommand>(FrameDlcIds.TopCommand);
			// The online persistence access and the IECPL utilities are process-wide instances and
			// are not loaded per component.
			var persistence = OnlinePersistenceAccess.Instance;
			// Project options, the core object validator and the entity name provider factory all
			// come from this component's WorkingContext, so they follow the context it was
			// attached in.
			var projectOptionService = ProjectOptionServiceLoader.LoadService(WorkingContext);
			ICoreObjectValidator coreObjectValidator = WorkingContext.DlcResolver.Get<ICoreObjectValidator>();
			IEntityNameProviderFactory entityNameProviderFactory = WorkingContext.DlcResolver.Get<IEntityNameProviderFactory>();
			var iecplUtilities = IecplUtilitiesFacade.Instance;

			// Only the feedback service's DefaultContext is handed on, not the service itself.
			// Each loaded value goes into the one builder call chain.
			editorStarterBuilder
                .SetViewManager(viewManager)
				.SetEditorRegistry(editorRegistry)
				.SetCompareEditorRegistry(compareEditorRegistry)
				.SetFeedbackContext(feedbackService.DefaultContext)
				.SetOpenModeProviderFactory(new EditorOpenModeProviderFactory())
				.SetOriginProvider(originProvider)
				.SetProjectOptionService(projectOptionService)
				.SetMonitorLoopFactory(new MonitorLoopFactoryLoader())
				.SetToolbarUpdater(new ToolbarUpdater(activeEditorService))
				.SetUndoStateService(undoStateService)
				.SetTopCommandService(topCommandSevice)
				.SetOnlinePersistenceAccess(persistence)
				.SetCoreObjectValidator(coreObjectValidator)
				.SetEntityNameProviderFactory(entityNameProviderFactory)
				.SetIecplUtilities(iecplUtilities);
		}

		#endregion
	}
}
