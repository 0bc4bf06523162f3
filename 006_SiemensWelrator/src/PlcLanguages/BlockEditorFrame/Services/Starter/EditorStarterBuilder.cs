/*
 * Collects the collaborators an EditorStarter needs and creates it in one call. Each Set method
 * stores its argument in one field and returns the same builder, so calls can be chained in any
 * order, and a later call for the same field replaces the earlier value. Six fields start with
 * default instances and may be left unset, while the rest stay null until they are set. Build
 * reads the fields at the moment it is called, so it can be called more than once, and every
 * EditorStarter it creates shares the same collaborator instances.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Code.Enums;
using Siemens.Welrator.Lang.Code.InterfaceProvider.Internal;
using Siemens.Welrator.Lang.Code.ProgramComments;
using Siemens.Welrator.Lang.Code.Services;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames.Legacy;
using Siemens.Welrator.Lang.Infrastructure.UI.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Licensing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.TopCommand;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public sealed class EditorStarterBuilder
    {
        /// <summary>
        /// These fields have no default, so any of them not set before Build is passed to
        /// EditorStarter as null.
        /// </summary>
        private IFeedbackContext m_FeedbackContext;
        private IEditorRegistry m_EditorRegistry;
        private ICompareEditorRegistry m_CompareEditorRegistry;
        private IViewManager m_ViewManager;
        private ILicenseController m_LicenseController;
        private IEditorContextNameProvider m_EditorContextNameProvider;
        private IEditorViewFrameFactory m_EditorViewFrameFactory;
        private IEditorOpenModeProviderFactory m_EditorOpenModeProviderFactory;
        private ICoreObjectOriginProvider m_OriginProvider;
        private IProjectOptionService m_ProjectOptionService;
        private IMonitorLoopFactoryLoader m_MonitorLoopLoader;
        private IToolbarUpdater m_ToolbarUpdater;
        private IUndoState m_UndoStateService;
        private ITopCommand m_TopCommandService;
        private IOnlinePersistenceAccess m_OnlinePersistenceAccess;
        private ICoreObjectValidator m_CoreObjectValidator;
        private IEntityNameProviderFactory m_EntityNameProviderFactory;
        private IIecplFacade m_IecplFacade;
        /// <summary>
        /// From here on each field starts with a default instance, so callers only set these when
        /// they want other behaviour; calling the matching setter with null replaces the default
        /// with null.
        /// </summary>
        private ICompareEditorSynchronizer m_CompareEditorSynchronizer = NullCompareEditorSynchronizer.Instance;
        private IOpenEditorContextPreprocessor m_OpenEditorContextPreprocessor = NullOpenEditorContextPreprocessor.Instance;
        private IArgumentDispatcher m_ArgumentDispatcher = NullArgumentDispatcher.Instance;
        /// <summary>
        /// Unlike the shared Instance defaults around it, a new EditorInitializer over
        /// NullIdentAdaptionService.Instance is created for each builder.
        /// </summary>
        private IEditorInitializer m_EditorInitializer = new EditorInitializer( NullIdentAdaptionService.Instance );
        private IEditorCommandProvider m_EditorCommandProvider = NullEditorCommandProvider.Instance;
        private ISplitterMover m_SplitterMover = SplitterMover.Instance;

        /// <summary>
        /// Passes the fields in the parameter order of EditorStarter's constructor, which differs
        /// from the order they are declared in: for example, the compare registry comes before the
        /// editor registry and the feedback context is fifth. When adding a collaborator, add a
        /// field, a setter and an argument at the matching position. No field is checked for null
        /// here.
        /// </summary>
        public IEditorStarter Build()
        {
            return new EditorStarter(
                                        m_CompareEditorRegistry,
                                        m_EditorRegistry,
                                        m_ViewManager,
                                        m_LicenseController,
                                        m_FeedbackContext,
                                        m_EditorViewFrameFactory,
                                        m_CompareEditorSynchronizer,
                                        m_OpenEditorContextPreprocessor,
                                        m_ArgumentDispatcher,
                                        m_EditorInitializer,
                                        m_EditorContextNameProvider,
                                        m_EditorOpenModeProviderFactory,
                                        m_OriginProvider,
                                        m_EditorCommandProvider,
                                        m_ProjectOptionService,
                                        m_MonitorLoopLoader,
                                        m_SplitterMover,
                                        m_ToolbarUpdater,
                                        m_UndoStateService,
                                        m_TopCommandService,
                                        m_OnlinePersistenceAccess,
                                        m_CoreObjectValidator,
                                        m_EntityNameProviderFactory,
                                        m_IecplFacade
                                    );
        }

        /// <summary>
        /// Like every setter here, the value is stored as given, without a null check.
        /// </summary>
        public EditorStarterBuilder SetFeedbackContext( IFeedbackContext feedbackContext )
        {
            m_FeedbackContext = feedbackContext;
            return this;
        }

        public EditorStarterBuilder SetEditorRegistry( IEditorRegistry editorRegistry )
        {
            m_EditorRegistry = editorRegistry;
            return this;
        }

        /// <summary>
        /// This registry is kept apart from the one set by SetEditorRegistry, and both are handed
        /// to EditorStarter.
        /// </summary>
        public EditorStarterBuilder SetCompareEditorRegistry( ICompareEditorRegistry compareditorRegistry )
        {
            m_CompareEditorRegistry = compareditorRegistry;
            return this;
        }

        public EditorStarterBuilder SetViewManager( IViewManager viewManager )
        {
            m_ViewManager = viewManager;
            return this;
        }

        public EditorStarterBuilder SetLicenseController( ILicenseController licenseController )
        {
            m_LicenseController = licenseController;
            return this;
        }

        public EditorStarterBuilder SetEditorContextNameProvider( IEditorContextNameProvider editorContextNameProvider )
        {
            m_EditorContextNameProvider = editorContextNameProvider;
            return this;
        }

        public EditorStarterBuilder SetEditorViewFrameFactory( IEditorViewFrameFactory editorViewFrameFactory )
        {
            m_EditorViewFrameFactory = editorViewFrameFactory;
            return this;
        }

        public EditorStarterBuilder SetOpenModeProviderFactory( IEditorOpenModeProviderFactory editorOpenModeProviderFactory )
        {
            m_EditorOpenModeProviderFactory = editorOpenModeProviderFactory;
            return this;
        }

        public EditorStarterBuilder SetOriginProvider( ICoreObjectOriginProvider originProvider )
        {
            m_OriginProvider = originProvider;
            return this;
        }

        /// <summary>
        /// Replaces the NullCompareEditorSynchronizer default.
        /// </summary>
        public EditorStarterBuilder SetCompareEditorSynchronizer( ICompareEditorSynchronizer compareEditorSynchronizer )
        {
            m_CompareEditorSynchronizer = compareEditorSynchronizer;
            return this;
        }

        public EditorStarterBuilder SetOpenEditorContextPreprocessor( IOpenEditorContextPreprocessor openEditorContextPreprocessor )
        {
            m_OpenEditorContextPreprocessor = openEditorContextPreprocessor;
            return this;
        }

        /// <summary>
        /// Replaces the default EditorInitializer built for this builder.
        /// </summary>
        public EditorStarterBuilder SetEditorInitializer( IEditorInitializer editorInitializer )
        {
            m_EditorInitializer = editorInitializer;
            return this;
        }

        /// <summary>
        /// Replaces the NullArgumentDispatcher default.
        /// </summary>
        public EditorStarterBuilder SetArgumentDispatcher( IArgumentDispatcher argumentDispatcher )
        {
            m_ArgumentDispatcher = argumentDispatcher;
            return this;
        }

        /// <summary>
        /// Replaces the NullEditorCommandProvider default.
        /// </summary>
        public EditorStarterBuilder SetEditorCommandProvider( IEditorCommandProvider editorCommandProvider )
        {
            m_EditorCommandProvider = editorCommandProvider;
            return this;
        }

        public EditorStarterBuilder SetProjectOptionService( IProjectOptionService projectOptionService )
        {
            m_ProjectOptionService = projectOptionService;
            return this;
        }

        /// <summary>
        /// Stores the given loader in m_MonitorLoopLoader, and Build passes it straight to
        /// EditorStarter.
        /// </summary>
        public EditorStarterBuilder SetMonitorLoopFactory( IMonitorLoopFactoryLoader monitorLoopLoader )
        {
            m_MonitorLoopLoader = monitorLoopLoader;
            return this;
        }

        /// <summary>
        /// Replaces the SplitterMover.Instance default.
        /// </summary>
        public EditorStarterBuilder SetSplitter( ISplitterMover splitterMover )
        {
            m_SplitterMover = splitterMover;
            return this;
        }

        public EditorStarterBuilder SetToolbarUpdater( IToolbarUpdater toolbarUpdater )
        {
            m_ToolbarUpdater = toolbarUpdater;
            return this;
        }

        public EditorStarterBuilder SetUndoStateService(IUndoState undoStateService )
        {
            m_UndoStateService = undoStateService;
            return this;
        }

        public EditorStarterBuilder SetTopCommandService( ITopCommand topCommandService )
        {
            m_TopCommandService = topCommandService;
            return this;
        }

        public EditorStarterBuilder SetOnlinePersistenceAccess( IOnlinePersistenceAccess onlinePersistenceAccess )
        {
            m_OnlinePersistenceAccess = onlinePersistenceAccess;
            return this;
        }

        public EditorStarterBuilder SetCoreObjectValidator( ICoreObjectValidator coreObjectValidator )
        {
            m_CoreObjectValidator = coreObjectValidator;
            return this;
        }

        public EditorStarterBuilder SetEntityNameProviderFactory( IEntityNameProviderFactory entityNameProviderFactory )
        {
            m_EntityNameProviderFactory = entityNameProviderFactory;
            return this;
        }

        /// <summary>
        /// The stored facade is the last argument Build passes to EditorStarter.
        /// </summary>
        public EditorStarterBuilder SetIecplUtilities( IIecplFacade iecplFacade )
        {
            m_IecplFacade = iecplFacade;
            return this;
        }
    }
}
