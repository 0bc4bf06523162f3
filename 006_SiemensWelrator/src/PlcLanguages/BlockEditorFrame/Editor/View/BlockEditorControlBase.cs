/*
 * Implements the shared base of a block editor as a WinForms user control that connects a view
 * frame, a block logic object and the surrounding taskcards and tool windows. The constructor
 * builds this control's own service container and two selection distributors. After Attach stores
 * the working context, SetDomainLogic stores the logic object and InitServices registers shared
 * services in the logic's language service container. Assigning ViewFrame hooks frame events and
 * registers palettes, either at once or partly deferred through an asynchronous initializer. Close
 * and Dispose release those subscriptions and registrations again, and a nested BlockImposter
 * wraps a core object for browsing and property display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.FrameApplication.Undo;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.TaskViews.OnlineTools.View;
using Siemens.Welrator.Lang.BlockEditorFrame.Resources;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.CompareEditorCaption;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard;
using Siemens.Welrator.Lang.ProDiagSv.UI.ProDiagFbEditor;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Navigation;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Debugging;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.GeneralFontSettings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.HelpService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SessionState;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Timers;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.GraphEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Services.AutoCompletion;
using Siemens.Welrator.PlcLanguages.StatementTextEditor;
using Siemens.Welrator.PlcLanguages.Utilities;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Condition;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// Base class that encapsulates all necessary features to create a generic block editor.
    /// </summary>
    public abstract class BlockEditorControlBase : Siemens.Automation.UI.Controls.UserControl, IDlc, IViewSessionState, IViewUndoSupport, IEditorSessionState, IBlockEditorControlBase, IUIControl, IActiveUIControlContainer, IEditorViewExtended, IView, IServiceProvider, IAutoScroll, ICompareEditorSourceOrTargetThatProvidesEntityNameProvider, InstructionTaskcardInitializer.IServices
    {
        #region Constructors

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected BlockEditorControlBase()
        {
            // The properties distributor gets a read-only check that consults IsReadOnlyDelegate,
            // so property pages fed from it follow the write access reported by the access control
            // object that SetPayload may supply. The second argument is true here, while the plain
            // distributor in the field initializer is created with false.
            m_PropertiesSelectionDistributor =
                new SelectionDistributor(ReadOnlySelectionSupportFactory.CreateDelegateBased(IsReadOnlyDelegate), true);
            // Everything added to m_PlatformServiceProvider is what GetService hands out. A caller
            // that asks this control for ILocalSelectionProvider therefore receives the plain
            // SelectionDistributor, not the properties distributor.
            m_PlatformServiceProvider.AddService(
                typeof (ILocalSelectionProvider), SelectionDistributor);
            // The control registers itself under both session interfaces. Both end up in the
            // EditorSessionState property, which creates its state object lazily on first use.
            m_PlatformServiceProvider.AddService(
                typeof (IViewSessionState), this);
            m_PlatformServiceProvider.AddService(
                typeof (IEditorSessionState), this);
            // The factory receives lambdas instead of values because WorkingContext and
            // BlockEditorLogicBase are still null while the constructor runs. Attach and
            // SetDomainLogic fill them in later, so the lambdas must not be invoked before those
            // two calls.
            var crossReferenceSelectionDistributorFactory =
                new CrossRefSelectionDistributorFactory(
                    () => WorkingContext,
                    () => BlockEditorLogicBase.CodeBlock.CompileUnits,
                    () => BlockEditorLogicBase.IdentManager,
                    () => WorkingContext.DlcManager.LoadByDlcId<IXRefBrowsableProvider>(DlcIds.Iecpl.CrossRef.XRefBrowsableProvider),
                    SelectionDistributor);
            // The first aspects object gets the factory's Create method, so the cross-reference
            // distributor is built only when it is needed. UpdateBlockEditorSelectionAspects can
            // later replace this object with one bound to a concrete provider.
            BlockEditorSelectionAspects blockEditorSelectionAspects =
                new BlockEditorSelectionAspects(
                    PropertiesSelectionDistributor,
                    crossReferenceSelectionDistributorFactory.Create);
            // The field is typed as IDisposable because its only later uses are disposal, either
            // when UpdateBlockEditorSelectionAspects replaces the object or when Dispose runs.
            m_BlockEditorSelectionAspects = blockEditorSelectionAspects;
            m_PlatformServiceProvider.AddService(typeof (ISelectionAspects), blockEditorSelectionAspects);

            // The control subscribes to its own scroll events so that derived editors react by
            // overriding OnPreScroll and OnPostScroll. RaisePreScroll and RaisePostScroll are what
            // fire these events.
            PreScroll += OnPreScroll;
            PostScroll += OnPostScroll;

            // The background colour is read from the current theme once, at construction. Nothing
            // in this class reads it again afterwards.
            BackColor = ThemeManager.Instance.GetTheme().Color.White;
        }

        #endregion

        /// <summary>
        /// Error navigation is left entirely to derived editors, because only they know where
        /// errors sit in their content.
        /// </summary>
        public abstract void GotoNextError();

        public abstract void GotoPrevError();

        /// <summary>
        /// InstructionTaskcardInitializer to initialize the InstructionTaskcard for basic languages
        /// </summary>
        private InstructionTaskcardInitializer InstructionTaskcardInitializer
        {
            get
            {
                // The initializer is created on first access and kept in
                // m_InstructionTaskcardInitializer. UnregisterInstructionBrowser disposes it and
                // clears the field, so the next access creates a fresh one.
                return Siemens.Welrator.PlcLanguages.Utilities.LazyValue.Get(ref m_InstructionTaskcardInitializer, () => new InstructionTaskcardInitializer(this));
            }
        }

        bool IEditorViewExtended.CanReplaceEditor
        {
            get { return true; }
        }

        /// <summary>
        /// The ViewFrame setter assigns this text to both the hosting frame control and this
        /// control every time a frame is set.
        /// </summary>
        private const string s_AccessibleDescription = "#AD.IEC:BasicLanguageEditor";

        /// <summary>
        /// This stays null until SetPayload finds an access control service in the payload. While
        /// it is null, IsReadOnlyDelegate reports every selection as writable.
        /// </summary>
        private Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure.IEditorAccessControl m_EditorAccessControl;

        /// <summary>
        /// Indicates, if the editor is currently closing itself
        /// </summary>
        public bool IsClosing
        {
            // Close sets this flag to true before disposing. UpdateToolbar, FindTaskControl,
            // CanActivateTaskcards, UpdateEditorState and the entity-name handler all check it, so
            // they do no work during teardown.
            get { return m_Closing; }
            set { m_Closing = value; }
        }

        /// <summary>
        /// HandleViewFrameActivated compares the frame's ViewId with this value, and a frame
        /// carrying this id skips the focus restore on activation.
        /// </summary>
        private const string s_proDiagFbEditorViewId = "Siemens.Simatic.Lang.ProDiagSv.UI.ProDiagFbEditor";

        /// <summary>
        /// Selection distributor for distributing selections to any interested tool window.
        /// </summary>
        public SelectionDistributor SelectionDistributor
        {
            // This plain distributor is also handed to the cross-reference factory and to the
            // monitoring structures selection provider. Dispose disposes it.
            get { return m_SelectionDistributor; }
        }

        /// <summary>
        /// Gets the properties selection distributor.
        /// </summary>
        /// <value>
        /// The properties selection distributor.
        /// </value>
        public SelectionDistributor PropertiesSelectionDistributor
        {
            // This distributor feeds BlockEditorSelectionAspects and is disposed in Dispose.
            get { return m_PropertiesSelectionDistributor; }
        }

        /// <summary>
        /// Creates and returns an IScaleManager. the default implementation returns a windowless scalemanager.
        /// </summary>
        /// <value>The scale manager.</value>
        public virtual IScaleManager ScaleManager
        {
            // The default is one ScaleManagerBase per control. InitServices registers whatever
            // this property returns under IScaleManager, so an override must already return a
            // usable object when SetDomainLogic runs.
            get { return m_ScaleManager; }
        }

        /// <summary>
        /// Creates and returns an INavigationManager. the default implementation returns the <see cref="NullNavigationManager"/>.
        /// </summary>
        /// <value>The navigation manager.</value>
        public virtual INavigationManager NavigationManager
        {
            // InitServices registers the value of this property under INavigationManager. An
            // override therefore has to be ready before SetDomainLogic is called.
            get { return NullNavigationManager.Instance; }
        }

        /// <summary>
        /// Gets the language service container
        /// </summary>
        public ILanguageServiceContainer LanguageServiceContainer
        {
            // This reads through m_BlockEditorLogicBase, so it throws NullReferenceException
            // before SetDomainLogic and after Dispose has cleared the logic. That is why the
            // Unregister methods test m_BlockEditorLogicBase for null before using it.
            get { return m_BlockEditorLogicBase.LanguageServiceContainer; }
        }

        /// <summary>
        /// Gets the service that provides access to instructions.
        /// </summary>
        public IInstructionService InstructionService
        {
            // This is null until InitServices creates the instruction service.
            get { return m_InstructionService; }
        }

        /// <summary>
        /// This explicit implementation gives InstructionTaskcardInitializer the concrete
        /// InstructionService type that its IServices contract asks for, rather than the interface.
        /// </summary>
        InstructionService InstructionTaskcardInitializer.IServices.InstructionService
        {
            get { return m_InstructionService; }
        }

        /// <summary>
        /// Gets the favorites manager
        /// </summary>
        public FavouritesManager FavoritesManager
        {
            get { return m_FavouritesManager; }
        }

        /// <summary>
        /// Gets the view base logic
        /// </summary>
        public BlockEditorLogicBase BlockEditorLogicBase
        {
            get { return m_BlockEditorLogicBase; }
        }

        /// <summary>
        /// Gets the draw settings
        /// </summary>
        public DrawSettings DrawSettings
        {
            get { return m_DrawSettings; }
        }

        /// <summary>
        /// Gets the search and replace helper
        /// </summary>
        public SearchReplaceHelper SearchReplaceHelper
        {
            get
            {
                // The helper is built on first use from RootActiveUIControlContainer, so a derived
                // override of that property must already be usable at that point.
                if (m_SearchReplaceHelper == null)
                {
                    m_SearchReplaceHelper = new SearchReplaceHelper(RootActiveUIControlContainer, this);
                }
                return m_SearchReplaceHelper;
            }
        }

        /// <summary>
        /// This container holds the services this control hands out through GetService: the
        /// selection provider, session state, selection aspects and command target. It is separate
        /// from LanguageServiceContainer, which belongs to the logic object.
        /// </summary>
        private readonly ServiceContainer m_PlatformServiceProvider = new ServiceContainer();
        private readonly SelectionDistributor m_SelectionDistributor = new SelectionDistributor(false);
        private readonly IScaleManager m_ScaleManager = new ScaleManagerBase();
        private readonly SelectionDistributor m_PropertiesSelectionDistributor;
        private IDisposable m_BlockEditorSelectionAspects;
        private SearchReplaceHelper m_SearchReplaceHelper;
        private IWorkingContext m_WorkingContext;
        private IViewFrame m_ViewFrame;
        private BlockEditorLogicBase m_BlockEditorLogicBase;
        private DrawSettings m_DrawSettings;
        private IClipboardService m_ClipboardService;
        private ICommandProcessor m_CommandProcessor;
        private IFeedbackView m_FeedbackView;
        /// <summary>
        /// The field counts outstanding OptimizedSuspendLayout calls, and LayoutSuspended reports
        /// whether it is above zero.
        /// </summary>
        private byte m_LayoutSuspendedCount;
        private IActiveEditorService m_ActiveEditorService;
        private IEditorFrameGroup m_EditorFrameGroup;
        private bool m_Closing;
        private FadingForm m_FadingForm;
        private IPropertyAdapter m_FinalIconPropertyAdapter;
        private ControlCommandDispatcher m_ControlCommandDispatcher;
        private DragDropScrollingActivator m_DragDropScrollingActivator;
        private InstructionService m_InstructionService;
        /// <summary>
        /// CloseParentEditorFrame sets this flag, and WndProc reads it to decide which messages
        /// reach the base window procedure.
        /// </summary>
        private bool m_IsClosingEditorFrame;
        private FavouritesManager m_FavouritesManager;
        private MonitoringStructuresController m_MonitoringStructuresController;
        /// <summary>
        /// This is the form whose Deactivate event is hooked for drag-drop scrolling. Keeping it
        /// lets the handler be detached when the control moves to another form or is disposed.
        /// </summary>
        private Form m_CurrentForm;
        /// <summary>
        /// This can hold the control itself, because OnGotFocus assigns this.
        /// LastActiveChildUIControl and LastActiveUIControlDeep treat that case differently.
        /// </summary>
        private IUIControl m_LastActiveChildUIControl;
        private TriggerConditionToolbar m_TriggerConditionToolbar;
        private ProgramStatusUpdateHandler m_ProgramStatusUpdateHandler;
        private IEntityNameProvider m_EntityNameProvider;
        private InstructionTaskcardInitializer m_InstructionTaskcardInitializer;
        /// <summary>
        /// Keeps the deferred registration helper referenced after RegisterAsync has returned.
        /// </summary>
        private ASyncInitializer m_ASyncInitializer;
        private IGeneralFontSettings m_GeneralFontSettings;
        private IEditorSessionState m_EditorSessionState;

        private IOnlineManager OnlineManager
        {
            // This forwards to the logic object, so it carries the same precondition as
            // LanguageServiceContainer: it fails when no logic object is set.
            get { return m_BlockEditorLogicBase.OnlineManager; }
        }

        /// <summary>
        /// Gets the entity name provider.
        /// </summary>
        public IEntityNameProvider EntityNameProvider
        {
            get
            {
                if (m_EntityNameProvider == null)
                {
                    // InitServices registers a creator callback under IEntityNameProvider, and
                    // that callback builds the provider from the factory for the current
                    // IecplObject. A non-null result is cached here and reused. A null result is
                    // not cached, so the lookup is repeated on the next access.
                    m_EntityNameProvider = LanguageServiceProviderExtensions.GetLanguageService<IEntityNameProvider>(LanguageServiceContainer);
                }
                return m_EntityNameProvider;
            }
        }

        /// <summary>
        /// Gets the service container
        /// </summary>
        public virtual IActiveUIControlContainer RootActiveUIControlContainer
        {
            get
            {
                // Derived containers can override this to make SearchReplaceHelper work against an
                // outer container instead of this control.
                return this;
            }
        }

        /// <summary>
        /// Gets the editor's clipboard service
        /// </summary>
        public IClipboardService ClipboardService
        {
            // The service is loaded once from WorkingContext.DlcManager and then cached in the
            // field. InitServices reads it, so Attach must have set WorkingContext before
            // SetDomainLogic is called.
            get { return LazyDlc.Get(ref m_ClipboardService, WorkingContext.DlcManager, DlcIds.Platform.CommonServices.ClipboardService); }
        }

        /// <summary>
        /// Gets the command processor
        /// </summary>
        public ICommandProcessorTopMultiCommandEvents CommandProcessor
        {
            // The service is cached as ICommandProcessor but cast to the richer interface on every
            // access. If the loaded object does not implement that interface, the cast throws
            // InvalidCastException.
            get { return (ICommandProcessorTopMultiCommandEvents)LazyDlc.Get(ref m_CommandProcessor, WorkingContext.DlcManager, DlcIds.Platform.CommonServices.CommandProcessor); }
        }

        /// <summary>
        /// Gets the service provider of the editor.
        /// </summary>
        public ServiceContainer PlatformServiceContainer
        {
            get { return m_PlatformServiceProvider; }
        }

        /// <summary>
        /// Gets or sets the editor frame group
        /// </summary>
        public IEditorFrameGroup EditorFrameGroup
        {
            get { return m_EditorFrameGroup; }
            set { m_EditorFrameGroup = value; }
        }

        /// <summary>
        /// Gets the parent control
        /// </summary>
        public Control ParentControl
        {
            get { return base.Parent; }
        }

        /// <summary>
        /// Returns whether layout-suspend-counter is 0 or not
        /// </summary>
        public bool LayoutSuspended
        {
            get { return m_LayoutSuspendedCount > 0; }
        }

        public FadingForm FadingForm
        {
            get
            {
                // The fading form is created on first access and takes its colour from
                // DrawSettings, so InitServices must have run before the first call.
                return LazyValue.Get(ref m_FadingForm,
                    () => new FadingForm(DrawSettings.FadingFormBackColor, 0.9));
            }
        }

        /// <summary>
        /// Gets the editor frame this editor belongs to
        /// </summary>
        public IEditorFrame EditorFrame
        {
            get
            {
                // The assertions only fire in debug builds. Release builds rely on the null checks
                // below and return null when no frame is set or the frame is already closed.
                System.Diagnostics.Debug.Assert(ViewFrame != null);

                IViewFrame viewFrame = ViewFrame;
                if (viewFrame == null)
                {
                    return null;
                }
                if (viewFrame.IsClosed)
                {
                    return null;
                }

                System.Diagnostics.Debug.Assert(!viewFrame.IsClosed);

                // The as-cast yields null when the frame does not offer IEditorFrame.
                return viewFrame.GetService(typeof(IEditorFrame)) as IEditorFrame;
            }
        }

        /// <summary>
        /// With the default value true, the ViewFrame setter registers the online tools and
        /// breakpoint palettes immediately and defers the rest through ASyncInitializer. A derived
        /// editor can return false to have every registration happen synchronously inside the
        /// setter.
        /// </summary>
        protected virtual bool IsEditorSupportedForAsyncEditorOpening
        {
            get { return true; }
        }


        /// <summary>
        /// Gets the memory and cpu load panel of this block
        /// </summary>
        protected TriggerConditionToolbar TriggerConditionToolbar
        {
            get { return m_TriggerConditionToolbar; }
        }

        /// <summary>
        /// Gets the general font settings.
        /// </summary>
        public IGeneralFontSettings GeneralFontSettings
        {
            // The settings are resolved through DlcResolver on first access and then kept. The
            // IGeneralFontSettings callback registered in InitServices reads this property.
            get { return m_GeneralFontSettings ?? (m_GeneralFontSettings = WorkingContext.DlcResolver.Get<IGeneralFontSettings>()); }
        }

        #region ---------- public methods ----------

        /// <summary>
        /// Activates the debug taskcard
        /// </summary>
        public virtual void ActivateDebugTaskcard()
        {
            // RegisterCallStackPalette stored the call stack view in the language container. It is
            // activated only while this editor is the docked one and is not closing.
            IView callStackView = LanguageServiceContainer.GetLanguageService(typeof(CallStackView)) as IView;
            if ((callStackView != null) && CanActivateTaskcards())
            {
                callStackView.ViewFrame.Activate(false);
            }
        }

        /// <summary>
        /// Activates the instruction taskcard
        /// </summary>
        public virtual void ActivateInstructionTaskcard()
        {
            IView favoritesView = LanguageServiceContainer.GetLanguageService(typeof(FavouritesView)) as IView;
            if ((favoritesView != null) && CanActivateTaskcards())
            {
                // The taskcard counts as present only if the page frame's task card service lists
                // the favourites frame among the palettes with its ViewId. If the page frame or
                // the service is missing, the flag stays false and nothing is activated.
                bool taskcardExists = false;

                IEditorPageFrame editorPageFrame = ViewFrame.GetService(typeof (IEditorPageFrame)) as IEditorPageFrame;
                if (editorPageFrame != null)
                {
                    ITaskCardService taskCardService = editorPageFrame.GetService(typeof (ITaskCardService)) as ITaskCardService;
                    if (taskCardService != null)
                    {
                        IViewFrame[] taskCards =
                            taskCardService.FindPalettes(favoritesView.ViewFrame.ViewId);
                        taskcardExists = (taskCards.Length > 0) && (taskCards.Contains(favoritesView.ViewFrame));
                    }
                }

                if (!taskcardExists)
                {
                    return;
                }

                if (favoritesView.ViewFrame.ParentFrame != null)
                {
                    favoritesView.ViewFrame.ParentFrame.Activate(false);
                }
                else
                {
                    favoritesView.ViewFrame.Activate(false);
                }
            }
        }

        public void ActivateCompareResultToolWindow()
        {
            // This is a direct cast, so a service of another type stored under NameProvider throws
            // InvalidCastException. A null result skips the activation.
            var nameProvider = (NameProvider) LanguageServiceContainer.GetLanguageService(typeof (NameProvider));
            if (nameProvider != null)
            {
                IView toolWindow = FindToolControl(nameProvider.CompareResultViewName);
                if (toolWindow != null)
                {
                    toolWindow.ViewFrame.Activate(false);
                }
            }
        }

        /// <summary>
        /// Tells the breakpoint palette it should update its control. This method
        /// may be called from outside.
        /// </summary>
        public void UpdateBreakpointControl()
        {
            // The result is cast to BreakpointView, so an IBreakpointView implemented by another
            // class is not refreshed.
            BreakpointView breakpointPalette = LanguageServiceContainer.GetLanguageService<IBreakpointView>() as BreakpointView;
            if (breakpointPalette != null)
            {
                breakpointPalette.ActualizeControl();
            }
        }

        /// <summary>
        /// Tells the toolbar it should update its control. This method
        /// may be called from outside.
        /// </summary>
        public void UpdateToolbar()
        {
            // HandleViewFrameVisibleChanged can fire during teardown. Once Dispose has cleared the
            // logic object, reading LanguageServiceContainer would throw, and this guard prevents
            // that.
            if (IsClosing || IsDisposed)
            {
                return;
            }
            IToolbarUpdater updater = LanguageServiceContainer.GetLanguageService<IToolbarUpdater>();
            if (updater != null)
            {
                updater.Update();
            }
        }

        /// <summary>
        /// Finds a tool control by its id
        /// </summary>
        /// <param name="toolControlName">The tool taskcardName</param>
        /// <returns></returns>
        public IView FindToolControl(string toolControlName)
        {
            // This returns null until a view frame has been assigned, so it is safe to call early.
            if (m_ViewFrame == null)
            {
                return null;
            }

            IToolWindowService toolWindowService = m_ViewFrame.GetService(typeof(IToolWindowService)) as IToolWindowService;
            if (toolWindowService != null)
            {
                // The assertion expects at most one application window with this name. Only the
                // first tool window found is returned.
                System.Diagnostics.Debug.Assert(toolWindowService.FindApplicationWindows(toolControlName).Length <= 1);
                IViewFrame[] viewFrames = toolWindowService.FindToolWindows(toolControlName);
                if (viewFrames != null && viewFrames.GetLength(0) > 0)
                {
                    IViewFrame viewFrame = viewFrames[0];
                    if (viewFrame != null)
                    {
                        return viewFrame.View;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Closes the editor parent frame
        /// </summary>
        public bool CloseParentEditorFrame()
        {
            // The flag is set before Close, so WndProc already filters messages while the frame is
            // shutting down. The method returns false when there is no open frame, because
            // EditorFrame is null for a closed frame.
            if (EditorFrame != null)
            {
                m_IsClosingEditorFrame = true;
                EditorFrame.Close();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Create the drag drop scrolling activator
        /// </summary>
        public void EnsureDragDropScrollingActivatorCreated(DragDropScrolling dragDropScrolling)
        {
            // The activator is created only once. If FindForm returns null because the control is
            // not on a form yet, nothing happens and a later call tries again.
            // HandleCurrentFormDeactivate disposes the activator when the control has moved to
            // another form, which allows it to be created again here.
            if (m_DragDropScrollingActivator == null)
            {
                Form currentForm = FindForm();
                if (currentForm != null)
                {
                    m_CurrentForm = currentForm;
                    currentForm.Deactivate += HandleCurrentFormDeactivate;
                    m_DragDropScrollingActivator = new DragDropScrollingActivator(currentForm, dragDropScrolling);
                }
            }
        }

        /// <summary>
        /// The old aspects object is disposed before it is replaced. The service is removed before
        /// it is added again because System.ComponentModel.Design.ServiceContainer.AddService
        /// throws when a service of that type already exists.
        /// </summary>
        protected void UpdateBlockEditorSelectionAspects(ILocalSelectionProvider crossReferenceSelectionDistributor)
        {
            if (m_BlockEditorSelectionAspects != null)
            {
                m_BlockEditorSelectionAspects.Dispose();
            }
            m_BlockEditorSelectionAspects =
                new BlockEditorSelectionAspects(
                    PropertiesSelectionDistributor,
                    crossReferenceSelectionDistributor);

            m_PlatformServiceProvider.RemoveService(typeof(ISelectionAspects));
            m_PlatformServiceProvider.AddService(typeof(ISelectionAspects), m_BlockEditorSelectionAspects);
        }

        /// <summary>
        /// Called by the window manager to obtain backed up state for the view
        /// </summary>
        /// <param name="sessionReason">The reason for this session to be backed up</param>
        /// <returns>The session state</returns>
        public virtual object GetSession(SessionReason sessionReason)
        {
            // State is captured only for the Close reason. For every other reason this returns
            // null, so the window manager stores nothing.
            if (sessionReason == SessionReason.Close)
            {
                return EditorSessionState.GetState(EditorSessionReason.Close);
            }

            return null;
        }

        /// <summary>
        /// Restores the session state
        /// </summary>
        /// <param name="session">The session state</param>
        /// <param name="sessionReason">The session reason</param>
        public virtual void RestoreSession(object session, SessionReason sessionReason)
        {
            // This mirrors GetSession: the restore happens only for Close, and any other reason
            // leaves the editor untouched.
            if (sessionReason == SessionReason.Close)
            {
                EditorSessionState.ApplyState(session, EditorSessionReason.Close);
            }
        }

        /// <summary>
        /// Both explicit members go through the virtual EditorSessionState property, so a derived
        /// override applies both to window-manager calls and to direct IEditorSessionState callers.
        /// </summary>
        object IEditorSessionState.GetState(EditorSessionReason reason)
        {
            return EditorSessionState.GetState(reason);
        }

        void IEditorSessionState.ApplyState(object state, EditorSessionReason reason)
        {
            EditorSessionState.ApplyState(state, reason);
        }

        protected virtual IEditorSessionState EditorSessionState
        {
            get
            {
                // A BlockEditorSessionState bound to this control is created on first use. Derived
                // editors can override the property to supply their own state handling.
                return Siemens.Welrator.PlcLanguages.Utilities.LazyValue.Get(
                    ref m_EditorSessionState,
                    () => new BlockEditorSessionState(this));
            }
        }


        /// <summary>
        /// Gets or sets the last active child UI control.
        /// </summary>
        public virtual IUIControl LastActiveChildUIControl
        {
            // After OnGotFocus has stored the control itself, this getter reports null.
            // LastActiveUIControlDeep, by contrast, returns this in that case.
            get { return m_LastActiveChildUIControl == this ? null : m_LastActiveChildUIControl; }
            set
            {
                // Assigning the current value again returns early, so the parent is not notified
                // and no event is raised.
                if (m_LastActiveChildUIControl == value)
                    return;

                var oldActiveChild = m_LastActiveChildUIControl;
                m_LastActiveChildUIControl = value;
                // The parent container is told that this control is its last active child. Chained
                // containers thereby record the whole path down to the focused element.
                var parent = Parent as IActiveUIControlContainer;
                if (parent != null)
                    parent.LastActiveChildUIControl = this;

                // The event is raised after the field and the parent have been updated, and it
                // carries both the old and the new child.
                if (LastActiveChildUIControlChanged != null)
                    LastActiveChildUIControlChanged(this, new LastActiveUIControlChangedArgs(oldActiveChild, value));
            }
        }

        public IUIControl LastActiveUIControlDeep
        {
            get
            {
                // The lookup descends recursively. For example, if this control's last active
                // child is a container panel whose last active child is a text box, the text box
                // is returned. A child that is not a container is returned directly.
                if (m_LastActiveChildUIControl == null)
                    return null;

                if (m_LastActiveChildUIControl == this)
                    return this;

                IActiveUIControlContainer ext = m_LastActiveChildUIControl.Instance as IActiveUIControlContainer;
                return ext != null ? ext.LastActiveUIControlDeep : m_LastActiveChildUIControl;
            }
        }

        public event LastActiveUIControlChangedHandler LastActiveChildUIControlChanged;

        public virtual List<IUIControl> GetChildUIControls()
        {
            // Both this method and ChildControls build a new list on every call, and the list is
            // not cached.
            return AbstractUIControlNonWindowless.CreateChildControlCollection(this);
        }

        /// <summary>
        /// Gets the working context
        /// </summary>
        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        public void PostAttach()
        {
        }

        /// <summary>
        /// This only stores the context and returns true. It must be called before SetDomainLogic,
        /// because InitServices reads WorkingContext.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Returning null means this control offers no copy for another working context.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
        }

        /// <summary>
        /// This returns the enum's default value; no detach check is made.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get { return default(PreDetachResults); }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        public Control Control
        {
            get { return this; }
        }

        public virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the view frame hosting this editor
        /// </summary>
        public virtual IViewFrame ViewFrame
        {
            get { return m_ViewFrame; }
            set
            {
                // Reassigning the frame first removes the handlers and the detour factory from the
                // previous frame, so handlers are not attached twice. Each assignment then runs
                // the full registration again.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (m_ViewFrame != null)
                {
                    UnregisterActiveViewFrameDetourFactory();
                    m_ViewFrame.Activated -= HandleViewFrameActivated;
                    m_ViewFrame.VisibleChanged -= HandleViewFrameVisibleChanged;

                    // The grandparent's Activated handler was attached in DoRegister only when a
                    // grandparent existed, so the same test guards its removal.
                    if ((m_ViewFrame.ParentFrame != null) &&
                        (m_ViewFrame.ParentFrame.ParentFrame != null))
                    {
                        m_ViewFrame.ParentFrame.ParentFrame.Activated -= HandleEditorFrameActivated;
                    }
                }

                m_ViewFrame = value;
                m_ViewFrame.Activated += HandleViewFrameActivated;
                m_ViewFrame.VisibleChanged += HandleViewFrameVisibleChanged;
                m_ViewFrame.FrameControl.AccessibleDescription = s_AccessibleDescription;
                AccessibleDescription = s_AccessibleDescription;

                // The choice between immediate-plus-deferred registration and fully synchronous
                // registration depends on IsEditorSupportedForAsyncEditorOpening.
                if (IsEditorSupportedForAsyncEditorOpening)
                {
                    RegisterImmediately();
                    RegisterAsync();
                }
                else
                {
                    DoRegister();
                }
            }
        }

        /// <summary>
        /// These two palettes are registered synchronously on the asynchronous path. DoRegister
        /// then leaves them out, so they are not registered twice.
        /// </summary>
        private void RegisterImmediately()
        {
            RegisterOnlineToolsPalette();
            RegisterBreakpointPalette();
        }

        private void RegisterAsync()
        {
            // InvokeDoRegister runs later through the working context. Until it does, the
            // instruction browser, error view, trigger condition, call stack and monitoring
            // registrations are not in place.
            m_ASyncInitializer = new ASyncInitializer(m_ViewFrame.WorkingContext, 10d, InvokeDoRegister);
            m_ASyncInitializer.Invoke();
        }

        private void InvokeDoRegister()
        {
            // The deferred callback can arrive after the editor has been closed. Running
            // DoRegister then would touch the cleared logic object, so a disposed control stops
            // here.
            if (IsDisposed)
            {
                return;
            }
            DoRegister();
        }

        /// <summary>
        /// Registers the editor at the taskcards and tool windows
        /// </summary>
        protected virtual void DoRegister()
        {
            // Both branches register the same items in the same relative order. The synchronous
            // branch additionally registers the online tools and breakpoint palettes that
            // RegisterImmediately handles on the asynchronous path.
            if (IsEditorSupportedForAsyncEditorOpening)
            {
                RegisterActiveViewFrameDetourFactory();
                RegisterBlockProperties();
                RegisterInstructionBrowser();
                RegisterErrorView();
                RegisterTriggerConditionPalette();
                RegisterCallStackPalette();
                RegisterMonitoringStructuresToolWindow();
            }
            else
            {
                RegisterActiveViewFrameDetourFactory();
                RegisterBlockProperties();
                RegisterInstructionBrowser();
                RegisterErrorView();
                RegisterTriggerConditionPalette();
                RegisterOnlineToolsPalette();
                RegisterCallStackPalette();
                RegisterBreakpointPalette();
                RegisterMonitoringStructuresToolWindow();
            }

            // The handler on the grandparent frame passes editor frame activations on to the
            // online manager. Both the ViewFrame setter and Dispose remove it again.
            if ((m_ViewFrame.ParentFrame != null) &&
                (m_ViewFrame.ParentFrame.ParentFrame != null))
            {
                m_ViewFrame.ParentFrame.ParentFrame.Activated += HandleEditorFrameActivated;
            }

            // The suggestion view is registered only for BRIVOBEX compile units of a plus code block
            // whose parent block is not LAD or FBD.
            List<IPlusCodeBlock> brivobexCodeBlocks = GetSelectedBRIVOBEXCodeBlocks();
            // The helper returns either null or a non-empty list. For example, a plus code block
            // whose only BRIVOBEX unit sits under an LAD parent yields null, so no suggestion view
            // is registered.
            if (brivobexCodeBlocks != null && brivobexCodeBlocks.Count >= 1)
            {
                RegisterSuggestionView();
            }
        }

        private bool IsReadOnlyDelegate(object selectedObject)
        {
            // The selected object is ignored. The result is read-only only when an access control
            // object exists and denies write access; without one, everything is writable.
            return m_EditorAccessControl != null && !m_EditorAccessControl.IsWriteAccessGranted();
        }

        private List<IPlusCodeBlock> GetSelectedBRIVOBEXCodeBlocks()
        {
            var brivobexCodeBlocks = new List<IPlusCodeBlock>();
            ICodeBlock codeBlock = BlockEditorLogicBase.CodeBlock;
            ICompileUnitCollection compileUnits = codeBlock.CompileUnits;
            if (compileUnits != null && compileUnits.Count > 0)
            {
                for (int index = 0; index < compileUnits.Count; index++)
                {
                    ICompileUnit compileUnit = compileUnits[index];
                    // The same code block is added once for each matching unit. Two matching units
                    // therefore give a list with two references to the same block. Callers only
                    // test whether the list exists.
                    if (compileUnit != null && compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX
                        && codeBlock is IPlusCodeBlock && !BRIVOBEXIsNetworkLanguage(compileUnit))
                    {
                        brivobexCodeBlocks.Add(codeBlock as IPlusCodeBlock);
                    }
                }
            }

            // Returns null rather than an empty list when no BRIVOBEX unit matches.
            return brivobexCodeBlocks.Count == 0 ? null : brivobexCodeBlocks;
        }

        private bool BRIVOBEXIsNetworkLanguage(ICompileUnit compileUnit)
        {
            // This is a direct cast, so a unit whose parent is not an IBlockBase throws
            // InvalidCastException. Only LAD and FBD parents are treated as network languages
            // here.
            IBlockBase parentBlock = (IBlockBase)compileUnit.Parent;
            return parentBlock.Language == ProgrammingLanguage.LAD || parentBlock.Language == ProgrammingLanguage.FBD;
        }

        private void UnregisterActiveViewFrameDetourFactory()
        {
            LanguageServiceContainer.RemoveService(typeof(IActiveViewFrameDetourFactory));
        }

        private void RegisterActiveViewFrameDetourFactory()
        {
            if (m_ViewFrame != null)
            {
                // The factory is bound to the frame current at registration time. The ViewFrame
                // setter removes it before the frame changes, and DoRegister adds it again for the
                // new frame.
                LanguageServiceContainer.AddService(typeof(IActiveViewFrameDetourFactory), new ActiveViewFrameDetourFactory(m_ViewFrame));
            }
        }

        private void RegisterBlockProperties()
        {
            // These casts require the core object to be an IServiceProvider that offers an
            // IPropertyContainer. The editor icon is set right away and then updated whenever the
            // FinalIcon adapter reports a change.
            IServiceProvider coreObjectServiceProvider = (IServiceProvider)BlockEditorLogicBase.CodeBlock.CoreObject;
            IPropertyContainer propertyContainer = (IPropertyContainer)coreObjectServiceProvider.GetService(typeof(IPropertyContainer));
            m_FinalIconPropertyAdapter = propertyContainer["FinalIcon"];
            if (m_FinalIconPropertyAdapter != null)
            {
                m_FinalIconPropertyAdapter.PropertyChanged += HandleFinalIconAdapterPropertyChanged;
                UpdateEditorIcon(m_FinalIconPropertyAdapter);
            }

            // Reading EntityNameProvider may create and cache the provider here.
            // UnregisterBlockProperties later unsubscribes that same cached instance.
            if (EntityNameProvider != null)
            {
                EntityNameProvider.NameChanged += HandleChangesFromEntityNameProvider;
            }

            // After subscribing, the title and editor state are computed once, so the frame is
            // correct without waiting for the first change.
            BlockEditorLogicBase.CodeBlock.PropertyChanged += OnCodeBlockPropertyChanged;
            UpdateEditorTitle();
            UpdateEditorState();
        }

        private void HandleChangesFromEntityNameProvider(object sender, EventArgs e)
        {
            // The guard stops title updates while the editor closes or before a code block is
            // available.
            if (BlockEditorLogicBase != null && BlockEditorLogicBase.CodeBlock != null && !IsClosing)
            {
                UpdateEditorTitle();
            }
        }

        private void UnregisterBlockProperties()
        {
            // Dispose and OnCodeBlockChanging both call this method, so it tolerates a missing
            // logic object and a missing code block.
            ICodeBlock codeBlock = BlockEditorLogicBase?.CodeBlock;
            if (m_FinalIconPropertyAdapter != null)
            {
                m_FinalIconPropertyAdapter.PropertyChanged -= HandleFinalIconAdapterPropertyChanged;
                m_FinalIconPropertyAdapter = null;
            }

            if (BlockEditorLogicBase != null && codeBlock != null)
            {
                codeBlock.PropertyChanged -= OnCodeBlockPropertyChanged;
                // The NameChanged handler was attached through the cached provider, so detaching
                // from m_EntityNameProvider reaches the same instance.
                if (m_EntityNameProvider != null)
                {
                    m_EntityNameProvider.NameChanged -= HandleChangesFromEntityNameProvider;
                }
            }
        }

        /// <summary>
        /// Closes the editor
        /// </summary>
        public virtual void Close()
        {
            // Both closing flags are set first, so handlers that fire during disposal skip their
            // work. The feedback context is detached from the code block and its active messages
            // are cleared before Dispose releases everything else.
            m_Closing = true;
            m_BlockEditorLogicBase.IsClosing = true;
            m_BlockEditorLogicBase.CodeBlock.FeedbackContext = null;
            IFeedbackContext feedbackContext = (IFeedbackContext)LanguageServiceContainer.GetLanguageService(typeof(IFeedbackContext));
            if (feedbackContext != null)
            {
                feedbackContext.ActiveMessageList.Clear();
            }
            Dispose();
        }

        public virtual void SetPayload(object payload)
        {
            // Payloads that are not IEditorPayload are ignored. Otherwise this control is
            // published in the payload's container, and the access control service, if present, is
            // kept for the read-only checks.
            IEditorPayload editorPayload = payload as IEditorPayload;
            if (editorPayload != null)
            {
                editorPayload.ServiceContainer.AddLanguageService<BlockEditorControlBase>(this);
                m_EditorAccessControl = editorPayload.ServiceContainer.GetLanguageService<Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure.IEditorAccessControl>();
            }
        }

        public virtual void SetDomainLogic(IViewDomainLogic domainLogic)
        {
            // A null logic object is ignored. Any other object is cast directly, so a
            // non-BlockEditorLogicBase throws InvalidCastException. InitServices runs immediately,
            // which requires Attach to have been called before.
            if (domainLogic == null)
            {
                return;
            }

            m_BlockEditorLogicBase = (BlockEditorLogicBase)domainLogic;
            InitServices();
        }

        /// <summary>
        /// Creates and registers the services of the editor
        /// </summary>
        public virtual void InitServices()
        {
            // A single DrawSettings object is registered under four draw-settings interfaces, so
            // every language view in the container shares the same settings. Dispose disposes it.
            m_DrawSettings = new DrawSettings(m_BlockEditorLogicBase.DisplaySettings);
            LanguageServiceContainer.AddService(typeof(IDrawSettings), m_DrawSettings);
            LanguageServiceContainer.AddService(typeof(IFLGDrawSettings), m_DrawSettings);
            LanguageServiceContainer.AddService(typeof(ISTXDrawSettings), m_DrawSettings);
            LanguageServiceContainer.AddService(typeof(IGraphDrawSettings), m_DrawSettings);
            LanguageServiceContainer.AddService(typeof(BlockEditorControlBase), this);
            LanguageServiceContainer.AddService(typeof(IClipboardService), ClipboardService);
            LanguageServiceContainer.AddService(typeof(IAutoScroll), this);
            LanguageServiceContainer.AddService(typeof(IScaleManager), ScaleManager);
            LanguageServiceContainer.AddService(typeof(INavigationManager), NavigationManager);
            LanguageServiceContainer.AddService(typeof(IDragDropHandler), new DragDropHandler(this));
            // The creator callback defers building the entity name provider until the first
            // request, and it reads IecplObject at that moment instead of now.
            LanguageServiceContainer.AddService(typeof(IEntityNameProvider), new LanguageServiceCreatorCallback(
                (container, name) => WorkingContext.DlcResolver.Get<IEntityNameProviderFactory>().GetEntityNameProvider(() => BlockEditorLogicBase.IecplObject)));
            // The font settings are also registered as a callback. It goes through the
            // GeneralFontSettings property, so the container and the property hand out the same
            // cached instance.
            LanguageServiceContainer.AddService(typeof(IGeneralFontSettings), new LanguageServiceCreatorCallback(
                (container, name) => GeneralFontSettings));

            // The instruction service and the favourites manager are created here, once per logic
            // assignment, and are stored both in fields and in the language container.
            m_InstructionService = new InstructionService(WorkingContext);
            LanguageServiceContainer.AddService(typeof(IInstructionService), m_InstructionService);
            m_FavouritesManager = new FavouritesManager(WorkingContext);
            LanguageServiceContainer.AddService(typeof(FavouritesManager), m_FavouritesManager);

            // The dispatcher is put into the platform container under ICommandTarget, so command
            // routing that queries this control's GetService finds it. Dispose disposes it.
            m_ControlCommandDispatcher = new ControlCommandDispatcher(this, m_WorkingContext, BlockEditorLogicBase);
            m_PlatformServiceProvider.AddService(typeof(ICommandTarget), m_ControlCommandDispatcher);

            if (BlockEditorLogicBase.FeatureSetProvider != null)
            {
                LanguageServiceContainer.AddService(typeof(IFLGFeatureSet), BlockEditorLogicBase.FeatureSetProvider.GetFeatureSet<IFLGFeatureSet>());
            }

            LanguageServiceContainer.AddService(typeof(IUserHelpConnector), new UserHelpConnector());

            // The active editor service is loaded only in a view context. Otherwise it stays null,
            // and CanActivateTaskcards then always returns false.
            if (m_WorkingContext.IsViewContext)
            {
                m_ActiveEditorService = m_WorkingContext.DlcManager.LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService);
            }

            if (m_ActiveEditorService != null)
            {
                m_ActiveEditorService.ActiveViewChanged += HandleActiveEditorServiceActiveViewChanged;
            }

            // These four logic events are detached in Dispose after base.Dispose has run.
            m_BlockEditorLogicBase.CodeBlockChanged += HandleBlockEditorLogicBaseCodeBlockChanged;
            m_BlockEditorLogicBase.CodeBlockChanging += HandleBlockEditorLogicBaseCodeBlockChanging;
            m_BlockEditorLogicBase.StateChanged += HandleBlockEditorLogicBaseStateChanged;
            m_BlockEditorLogicBase.OpenModeChanged += HandleBlockEditorLogicBaseOpenModeChanged;
            // If the logic object has no online manager, no online handlers are attached. Dispose
            // checks again before detaching them.
            if (OnlineManager != null)
            {
                OnlineManager.ProgramStatusChanged += HandleOnlineManagerProgramStatusChanged;
                OnlineManager.ConditionChanged += HandleOnlineManagerConditionChanged;
            }

            LanguageServiceContainer.AddService(typeof(ITagInfoFactory), TagInfoFactory.Instance);
        }

        MultiLanguageString IViewUndoSupport.GetContextName()
        {
            // The context name comes from a language-level IViewUndoSupport when one exists.
            // Otherwise an empty MultiLanguageString is returned, so callers never receive null.
            IViewUndoSupport viewUndoSupport = LanguageServiceContainer.GetLanguageService<IViewUndoSupport>();
            MultiLanguageString contextName = viewUndoSupport != null ? viewUndoSupport.GetContextName() : null;
            if (contextName == null)
            {
                contextName = (MultiLanguageString)string.Empty;
            }
            return contextName;
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        protected override object GetService(Type serviceType)
        {
            // Requests for FindReplaceDataContainerBase return the shared container of the
            // registered find-replace actions. When no actions are registered, the lookup falls
            // through to the plain container like every other type.
            if (serviceType == typeof(FindReplaceDataContainerBase))
            {
                IFindReplaceActions findReplaceActions = m_PlatformServiceProvider.GetService<IFindReplaceActions>();
                if (findReplaceActions != null)
                {
                    return findReplaceActions.SharedFindReplaceDataContainerBase;
                }
            }
            return m_PlatformServiceProvider.GetService(serviceType);
        }

        public event EventHandler PreScroll;

        public event EventHandler PostScroll;

        public virtual bool Process(Point mousePosition, bool enable, bool handleOutside)
        {
            // The overloads chain down to the four-argument Process. For example, Process(p)
            // becomes Process(p, true), then Process(p, true, false), then Process(p, true, false,
            // null). The base version returns false, meaning nothing was handled.
            return Process(mousePosition, enable, handleOutside, null);
        }

        public virtual bool Process(Point mousePosition, bool enable)
        {
            return Process(mousePosition, enable, false);
        }

        public virtual bool Process(Point mousePosition, bool enable, bool handleOutside, IUIControl visibleControl)
        {
            return false;
        }

        public bool Process(Point mousePosition)
        {
            return Process(mousePosition, true);
        }

        public virtual void InitializationFinished()
        {
            // The CPU panel can only be initialised once the online tools palette is registered,
            // which happens in RegisterImmediately or DoRegister.
            InitializeCpuPanel();
        }

        public virtual void OptimizedSuspendLayout()
        {
            // The counter mirrors the nesting of SuspendLayout calls. Resume never drops it below
            // zero but always calls ResumeLayout.
            m_LayoutSuspendedCount++;
            SuspendLayout();
        }

        public virtual void OptimizedResumeLayout(bool performLayout)
        {
            if (m_LayoutSuspendedCount > 0)
            {
                m_LayoutSuspendedCount--;
            }
            ResumeLayout(performLayout);
        }

        /// <summary>
        /// Updates the caption of the editor frame
        /// </summary>
        public void UpdateEditorTitle()
        {
            UpdateEditorTitle(BlockEditorLogicBase.EditorMode, BlockEditorLogicBase.CodeBlock);
        }

        internal void UpdateEditorTitle(EditorMode editorMode, IIECPLObject iecplObject)
        {
            // The title is left alone when there is no open frame, no IEditorFrame or no name
            // provider. In normal mode the short caption is simply the entity name.
            if (ViewFrame == null || ViewFrame.IsClosed)
            {
                return;
            }

            IEditorFrame editorFrame = ViewFrame.GetService<IEditorFrame>();
            if (editorFrame == null)
            {
                return;
            }

            if (EntityNameProvider == null)
            {
                return;
            }

            if (editorMode == EditorMode.Normal)
            {
                editorFrame.ShortCaption = EntityNameProvider.GetName();
                return;
            }

            IEnumerable<IEditorPageFrame> editorPageFrames = editorFrame.GetChildFrames<IEditorPageFrame>();
            // Single throws InvalidOperationException unless the editor frame has exactly one page
            // frame, so the compare modes expect exactly one page.
            IEditorPageFrame editorPageFrame = editorPageFrames == null ? null : editorPageFrames.Single();
            MultiLanguageString captionFormat = new MultiLanguageString("HeadingBlockCompareEditorCaption", typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.GeneralResources));
            // If no page frame is available, both captions stay empty instead of null.
            MultiLanguageString shortCaption = (MultiLanguageString)string.Empty;
            MultiLanguageString caption = (MultiLanguageString)string.Empty;
            if (editorPageFrame != null)
            {
                CompareEditorCaptionProvider.CreateCompareEditorCaptions(editorPageFrame, captionFormat, out shortCaption, out caption);
            }

            editorFrame.ShortCaption = shortCaption;
            editorFrame.Caption = caption;
            // This assumes that in compare mode the view frame has a parent and a grandparent. The
            // grandparent caption shows the full name path.
            ViewFrame.ParentFrame.ParentFrame.Caption = EntityNameProvider.GetNamePath();
        }

        /// <summary>
        /// Applies the arguments the editor has been opened with
        /// </summary>
        /// <param name="arguments">The arguments to apply</param>
        public virtual void ApplyArguments(NameObjectCollection arguments)
        {
            // The arguments are handled in a fixed order: the SAC is first turned into network and
            // element ids, then the online manager sees the arguments, then program status is
            // applied, then the automatic switch-on runs, and finally ProDiag navigation is tried.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // The SAC value must be a boxed int. For example, if the debug supplier maps it to
            // network 3 and element 17, NetID becomes 3 and UID becomes 17 for the steps that
            // follow.
            if (arguments["SAC"] != null)
            {
                ICodeBlock codeBlock = BlockEditorLogicBase.CodeBlock;
                if (codeBlock != null)
                {
                    IIecplObjectProtection protection = (IIecplObjectProtection)codeBlock.GetLanguageService(typeof(IIecplObjectProtection));
                    // The lookup is done only for unprotected blocks, write-protected blocks or
                    // unlocked blocks.
                    if (protection.Protection == ProtectionMode.None || protection.Protection == ProtectionMode.WriteProtected || protection.IsUnlocked)
                    {
                        int networkId;
                        int uid;
                        if (codeBlock.DebugBlockInformation.GetDebugBlockSupplier().GetLanguageElementFromSac((int)arguments["SAC"], out networkId, out uid))
                        {
                            arguments["NetID"] = networkId;
                            arguments["UID"] = uid;
                        }
                    }
                }
            }

            CheckForTriggerConditions(arguments);

            // The value must be a string or null. For "On", program status is started only if it
            // is available and not already running, after global monitoring is switched on and the
            // cycle-time flag is reset.
            string programStatus = (string)arguments["ProgramStatus"];
            if (programStatus != null)
            {
                if (programStatus == "On")
                {
                    if (BlockEditorLogicBase.OnlineManager.IsProgramStatusAvailable && !BlockEditorLogicBase.OnlineManager.IsProgramStatusRunning)
                    {
                        BlockEditorLogicBase.OnlineManager.IsGlobalMonitoringOn = true;
                        BlockEditorLogicBase.OnlineManager.ResetIgnorePossibleCycleTimeViolation();
                        BlockEditorLogicBase.OnlineManager.StartProgramStatus();
                    }
                }
                else if (programStatus == "Off")
                {
                    BlockEditorLogicBase.OnlineManager.StartProgramStatus();
                }
            }

            // The raw value is passed on, which may be null, so the automatic switch-on can tell
            // whether "On" was already handled above.
            AutomaticallySwitchOnTheProgramStatus(programStatus);
            ApplyProDiagArguments(arguments);
        }

        #endregion ---------- public methods ----------

        #region ---------- protected methods ----------

        /// <summary>
        /// Hook for derived classes to create an IEditorMonitoringStructuresSupport.
        /// </summary>
        /// <returns>An IEditorMonitoringStructuresSupport or null if not supported.</returns>
        public virtual IEditorMonitoringStructuresSupport CreateEditorMonitoringStructuresSupport()
        {
            // RegisterMonitoringStructuresToolWindow assigns the result to the proxy's
            // EditorSupport. The base version returns null.
            return null;
        }

        /// <summary>
        /// Handles the program status
        /// Override this method to start or stop the program status automatically
        /// </summary>
        protected virtual void AutomaticallySwitchOnTheProgramStatus(string programStatus)
        {
            // Program status starts automatically only if global monitoring is already on, the
            // caller did not ask for "On", and status is available but not running. For example, a
            // null argument with monitoring on and status idle starts it; "On" is excluded because
            // ApplyArguments already handled that case.
            if (
                (OnlineManager.IsGlobalMonitoringOn) && (!(programStatus == "On"))
                && (OnlineManager.IsProgramStatusAvailable))
            {
                if (!OnlineManager.IsProgramStatusRunning)
                {
                    OnlineManager.IsGlobalMonitoringOn = true;
                    OnlineManager.ResetIgnorePossibleCycleTimeViolation();
                    OnlineManager.StartProgramStatus();
                }
            }
        }

        /// <summary>
        /// Checks if the trigger condition should be modified
        /// </summary>
        /// <param name="arguments">The arguments to check</param>
        protected virtual void CheckForTriggerConditions(NameObjectCollection arguments)
        {
            // The whole argument collection is forwarded, so the online manager decides which
            // entries concern trigger conditions.
            OnlineManager.ApplyArguments(arguments);
        }

        /// <summary>
        /// Prepares the view for ac ctivation
        /// </summary>
        public virtual void SetStartFocus()
        {
            // The instruction browser palette is activated with false, and the editor's own frame
            // is activated last with true.
            IView instructionBrowser = this.FindTaskControl("BaseLanguage.BasicInstructionsBrowser");
            if (instructionBrowser != null)
            {
                instructionBrowser.ViewFrame.Activate(false);
            }

            ViewFrame.Activate(true);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus on the control itself stores this as the last active child, which the
            // LastActiveChildUIControl getter reports as null.
            LastActiveChildUIControl = this;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Only direct children get the GotFocus hook, and OnControlRemoved takes it off again.
            // Removing the last active child clears it, so no reference to a removed control is
            // kept.
            e.Control.GotFocus += HandleChildControlGotFocus;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (LastActiveChildUIControl != null && LastActiveChildUIControl.Instance == e.Control)
            {
                LastActiveChildUIControl = null;
            }
            e.Control.GotFocus -= HandleChildControlGotFocus;
        }

        /// <summary>
        /// Dispose all objects that have been created, eg, the language.
        /// This method is called by the editor when the view is closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Palettes are unregistered while the logic object still exists, because they reach it
            // through LanguageServiceContainer. The logic object is released only after
            // base.Dispose, so it is still present while the base class disposes child controls.
            if (disposing)
            {
                if (m_CurrentForm != null)
                {
                    this.m_CurrentForm.Deactivate -= HandleCurrentFormDeactivate;
                }

                if (m_DragDropScrollingActivator != null)
                {
                    m_DragDropScrollingActivator.Dispose();
                }

                var findReplaceFacade = m_PlatformServiceProvider.GetService<IFindReplaceActions>();
                // The find-replace actions are cast directly to IDisposable, so an implementation
                // that is not disposable throws InvalidCastException here.
                if (findReplaceFacade != null)
                {
                    ((IDisposable)findReplaceFacade).Dispose();
                }

                if (m_ActiveEditorService != null)
                {
                    m_ActiveEditorService.ActiveViewChanged -= HandleActiveEditorServiceActiveViewChanged;
                }
                if (m_SelectionDistributor != null)
                {
                    m_SelectionDistributor.Dispose();
                }

                if (m_BlockEditorSelectionAspects != null)
                {
                    m_BlockEditorSelectionAspects.Dispose();
                }
                // Clearing the field prevents a later UpdateBlockEditorSelectionAspects call from
                // disposing the object a second time.
                m_BlockEditorSelectionAspects = null;

                if (m_PropertiesSelectionDistributor != null)
                {
                    m_PropertiesSelectionDistributor.Dispose();
                }

                if (m_ControlCommandDispatcher != null)
                {
                    m_ControlCommandDispatcher.Dispose();
                }

                if (m_ViewFrame != null)
                {
                    m_ViewFrame.Activated -= HandleViewFrameActivated;
                    m_ViewFrame.VisibleChanged -= HandleViewFrameVisibleChanged;

                    if ((m_ViewFrame.ParentFrame != null) &&
                        (m_ViewFrame.ParentFrame.ParentFrame != null))
                    {
                        m_ViewFrame.ParentFrame.ParentFrame.Activated -= HandleEditorFrameActivated;
                    }

                    UnregisterActiveViewFrameDetourFactory();
                }

                // Each of these unregister calls checks for itself whether the logic object or its
                // own registration is present.
                UnregisterBlockProperties();
                UnregisterOnlineToolsPalette();
                UnregisterMonitoringStructuresToolWindow();
                UnregisterInstructionBrowser();
                UnregisterCallStackPalette();
                UnregisterTriggerConditionPalette();
                UnregisterBreakpointPalette();
            }

            base.Dispose(disposing);

            // Logic events are detached before the logic object is disposed and cleared, so no
            // handler of this control runs against a disposed logic object.
            if (disposing && m_BlockEditorLogicBase != null)
            {
                m_BlockEditorLogicBase.CodeBlockChanged -= HandleBlockEditorLogicBaseCodeBlockChanged;
                m_BlockEditorLogicBase.CodeBlockChanging -= HandleBlockEditorLogicBaseCodeBlockChanging;
                m_BlockEditorLogicBase.StateChanged -= HandleBlockEditorLogicBaseStateChanged;
                m_BlockEditorLogicBase.OpenModeChanged -= HandleBlockEditorLogicBaseOpenModeChanged;
                if (m_BlockEditorLogicBase.OnlineManager != null)
                {
                    OnlineManager.ProgramStatusChanged -= HandleOnlineManagerProgramStatusChanged;
                    OnlineManager.ConditionChanged -= HandleOnlineManagerConditionChanged;
                }
                m_BlockEditorLogicBase.Dispose();
                m_BlockEditorLogicBase = null;
                m_DrawSettings.Dispose();
            }
        }

        /// <summary>
        /// Returns an id, if there is a focused compilation unit or a block instance in the view
        /// </summary>
        /// <returns>The ident as unique key in the identmanager</returns>
        public virtual int GetFocusedIdent()
        {
            // The base editor reports 0 because it has no focused compile unit or instance of its
            // own.
            return 0;
        }

        protected override void OnDragOver(DragEventArgs dragEvent)
        {
            // When Process reports that it handled the drag position, the base handler, which
            // raises DragOver, is skipped.
            IAutoScroll _this = this;
            if (!_this.Process(new Point(dragEvent.X, dragEvent.Y), true))
            {
                base.OnDragOver(dragEvent);
            }
        }

        /// <summary>
        /// Restore the focus controls after the view is activated.
        /// </summary>
        public virtual void RestoreFocus()
        {
            // Focus goes to the deepest last active control. When there is none, nothing happens.
            RestoreFocus(LastActiveUIControlDeep);
        }

        public void RestoreFocus(IUIControl control)
        {
            if (control == null)
                return;

            // Windowless controls whose Instance is not a WinForms Control are skipped.
            Control ctrl = control.Instance as Control;
            if (ctrl != null)
            {
                ctrl.Focus();
            }
        }
        
        [Obsolete(@"RestoreFocus(Control) will be replaced by RestoreFocus(IUIControl)")]
        public void RestoreFocus(Control control)
        {
            if (control == null)
                return;

            control.Focus();
        }

        /// <summary>
        /// Gets the breakpoint palette name
        /// </summary>
        protected virtual string BreakpointPaletteName
        {
            // Derived editors override this name to make RegisterBreakpointPalette look up a
            // different palette.
            get { return "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.Breakpoints"; }
        }

        /// <summary>
        /// Gets the call stack palette name
        /// </summary>
        protected virtual string CallStackPaletteName
        {
            get { return "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.CallStack"; }
        }

        /// <summary>
        /// Current focus on multiple instances of instructions and instruction menus
        /// </summary>
        /// <returns></returns>
        private string GetFocusedLanguage(string codeBlockLanguage)
        {
            // If the instruction service exposes a current filter of type InstructionFilterBase,
            // that filter's language wins over the block's own. For example, an LAD block whose
            // service holds an FBD filter yields FBD.
            var instructionFilterProvider = InstructionService as IInstructionFilterProvider;
            InstructionFilterBase instructionFilter = instructionFilterProvider?.InstructionFilter as InstructionFilterBase;
            return instructionFilter == null ? codeBlockLanguage : instructionFilter.ProgrammingLanguage;
        }
        /// <summary>
        /// Creates an instruction filter based on the language and the selected device type and passes it to the instruction palette
        /// via WCL. This filter is then used to filter the instructions to be displayed on the instruction palette
        /// </summary>
        protected virtual void RegisterInstructionBrowser()
        {
            // Compare targets get no instruction filter and no taskcard or intellisense wiring.
            if (BlockEditorLogicBase.EditorMode == EditorMode.CompareTarget)
            {
                return;
            }

            if (m_ViewFrame != null)
            {
                ICodeBlock codeBlock = this.BlockEditorLogicBase.CodeBlock;
                string lang;
                // LADP maps to LAD and FBDP to FBD before the focused-language check. Every other
                // language uses its enum name unchanged.
                switch (codeBlock.Language)
                {
                    case ProgrammingLanguage.LAD:
                        lang = GetFocusedLanguage("LAD");
                        break;
                    case ProgrammingLanguage.FBD:
                        lang = GetFocusedLanguage("FBD");
                        break;
                    case ProgrammingLanguage.LADP:
                        lang = GetFocusedLanguage("LAD");
                        break;
                    case ProgrammingLanguage.FBDP:
                        lang = GetFocusedLanguage("FBD");
                        break;
                    default:
                        lang = codeBlock.Language.ToString();
                        break;
                }

                // The display setting is unboxed directly, so it must hold a Mnemonic value.
                Mnemonic mnemonic = (Mnemonic)BlockEditorLogicBase.DisplaySettings["Mnemonic"];
                IInstructionFilter instructionFilter =
                    new InstructionFilterBase((codeBlock as ITargetInfoProvider).ControllerTarget,
                        lang, mnemonic);
                // The new filter combines the controller target, the language and the mnemonic,
                // and the instruction palette uses it to decide which instructions to show.
                m_InstructionService.SetInstructionFilter(instructionFilter);

                InitializeTaskCardAndIntellisenseSupport();
            }
        }

        /// <summary>
        /// Initializes the TaskCard and the intellisense support
        /// </summary>
        private void InitializeTaskCardAndIntellisenseSupport()
        {
            // A frame without a task card service is treated as a configuration error, and this
            // throws instead of silently skipping the setup.
            ITaskCardService taskCardService = m_ViewFrame.GetService<ITaskCardService>();
            if (taskCardService == null)
            {
                throw new Utilities.LanguageFrameException("Missing ITaskCardService on ViewFrame.");
            }
            // Reading the property creates the initializer on first use.
            // UnregisterInstructionBrowser disposes it again.
            InstructionTaskcardInitializer.Initialize(taskCardService, new InstructionViewSupport(this));

            // Intellisense and auto-completion receive the same instruction service if they are
            // registered. Missing services are skipped.
            IIntellisenseSupportInternal intellisenseSupport = LanguageServiceContainer.GetLanguageService<IIntellisenseSupport>() as IIntellisenseSupportInternal;
            if (intellisenseSupport != null)
            {
                intellisenseSupport.InstructionService = m_InstructionService;
            }

            IAutoCompletionSupportInternal autoCompletionSupport = LanguageServiceContainer.GetLanguageService<IAutoCompletionSupportInternal>();
            if(autoCompletionSupport != null)
            {
                autoCompletionSupport.AdditionalOptions.InstructionService = m_InstructionService;
            }
        }

        private void UnregisterInstructionBrowser()
        {
            // Without a logic object there is nothing to release, so the initializer is kept as it
            // is.
            if (m_BlockEditorLogicBase == null)
                return;

            m_InstructionTaskcardInitializer?.Dispose();
            m_InstructionTaskcardInitializer = null;
        }

        /// <summary>
        /// We overriding this window procedure to catch the event within the editor 
        /// where the shortcut is pressed to close the editorframe
        /// <see cref="System.Windows.Forms.Control.WndProc(ref System.Windows.Forms.Message)"/>
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // While CloseParentEditorFrame is closing the frame, messages with id 0x0F are not
            // passed to the base window procedure. All other messages always are.
            bool isCloseSchortcutPressed = ((m.Msg == 0x0F) && (this.m_IsClosingEditorFrame));
            if (isCloseSchortcutPressed == false)
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Selects all items in the editor.
        /// </summary>
        /// <returns>True if this method is available.</returns>
        public virtual bool SelectAll()
        {
            // The base version selects nothing but still returns true. Derived editors override it
            // to select their content.
            return true;
        }

        /// <summary>
        /// Clears the current selection in the editor.
        /// </summary>
        public virtual void ClearSelection()
        {
        }


        /// <summary>
        /// Updates the status if monitoring / modifying is switched one or off. This information may be needed even if
        /// the propert taskcard is off, so it is placed here.
        /// </summary>
        protected virtual void OnlineManager_ProgramStatusChanged(object sender, ProgramStatusChangedEventArgs e)
        {
        }

        /// <summary>
        /// If the property taskcard has been hidden the selected taskcard defaults to none selected.
        /// This function is called once to restore the selected property aspects. Usually this
        /// function will simply call UpdatePropertyPageSelection.
        /// </summary>
        public virtual void UpdatePropertyPageSelection()
        {
        }

        /// <summary>
        /// Initializes the trigger condition view with its callcack methods and gets the user controls from it.
        /// </summary>
        /// <param name="tabIndex">indicates the position in ZOrder of the toolbar</param>
        protected void InitializeTriggerToolBar(int tabIndex = 0)
        {
            // The old toolbar is removed first, so repeated calls replace it instead of stacking
            // toolbars. UDT blocks get no toolbar.
            DeInitializeTriggerToolBar();
            if (BlockEditorLogicBase.CodeBlock.Blocktype == BlockClass.UDT)
            {
                return;
            }

            // The toolbar starts hidden and docked at the top. ShowTriggerConditionToolbar and
            // HideTriggerConditionToolbar toggle its visibility.
            m_TriggerConditionToolbar = new TriggerConditionToolbar(m_BlockEditorLogicBase, BlockEditorLogicBase.KindOfBlock)
            {
                Location = new Point(0, 0),
                Dock = DockStyle.Top,
                TabIndex = tabIndex,
                Visible = false
            };

            m_TriggerConditionToolbar.SetOnlineStateActive(false);
            m_TriggerConditionToolbar.ShowOnlineStatus = true;

            // The update handler is created once and reused across re-initialisations. Only its
            // target toolbar and its online manager attachment change.
            if (m_ProgramStatusUpdateHandler == null)
            {
                // Timers are created through the online manager's thread synchronizer.
                var timerFactory = new SystemTimerFactory(OnlineManager.ThreadSynchronizer);
                m_ProgramStatusUpdateHandler = new ProgramStatusUpdateHandler(timerFactory);
            }
            m_ProgramStatusUpdateHandler.SetProgramStatusUpdate(m_TriggerConditionToolbar);
            m_ProgramStatusUpdateHandler.Attach(OnlineManager);

            Controls.Add(m_TriggerConditionToolbar);

            // This wires the overridable hook, which is separate from the program status handler
            // attached in InitServices. DeInitializeTriggerToolBar removes it.
            OnlineManager.ProgramStatusChanged += OnlineManager_ProgramStatusChanged;
        }

        /// <summary>
        /// Frees memory if done
        /// </summary>
        protected void DeInitializeTriggerToolBar()
        {
            // Teardown runs in reverse: detach the event, remove the control, which also clears
            // focus tracking in OnControlRemoved, detach the update handler, and finally dispose
            // the toolbar.
            if (m_TriggerConditionToolbar != null)
            {
                OnlineManager.ProgramStatusChanged -= OnlineManager_ProgramStatusChanged;

                if (Controls.Contains(m_TriggerConditionToolbar))
                {
                    Controls.Remove(m_TriggerConditionToolbar);
                }

                m_ProgramStatusUpdateHandler.Detach();
                m_ProgramStatusUpdateHandler.SetProgramStatusUpdate(null);

                m_TriggerConditionToolbar.Dispose();
                m_TriggerConditionToolbar = null;
            }
        }


        /// <summary>
        /// Raises the PreScroll event
        /// </summary>
        protected void RaisePreScroll()
        {
            // Without subscribers nothing is raised. The constructor attaches OnPreScroll, so
            // derived overrides receive the call.
            if (PreScroll != null)
                PreScroll(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the PostScroll event
        /// </summary>
        protected void RaisePostScroll()
        {
            if (PostScroll != null)
                PostScroll(this, EventArgs.Empty);
        }

        /// <summary>
        /// Finds a taskcard by its taskcardName
        /// </summary>
        /// <param name="taskcardName">The tool taskcardName</param>
        /// <returns></returns>
        protected IView FindTaskControl(string taskcardName)
        {
            return this.FindTaskControl<IView>(taskcardName);
        }

        /// <summary>
        /// Finds a taskcard by its taskcardName and casts it to the corresponding view class.
        /// If nothing is found default(TView) will be returned.
        /// </summary>
        /// <param name="taskcardName">The tool taskcardName</param>
        /// <typeparam name="TView">The view type.</typeparam>
        /// <returns>The view if found or default(TView) if not.</returns>
        protected TView FindTaskControl<TView>(string taskcardName)
            where TView : class, IView
        {
            // A closing editor yields default(TView) without touching the frame. Otherwise the
            // view frame must already be set.
            if (IsClosing)
            {
                return default(TView);
            }
            ITaskCardService taskCardService = m_ViewFrame.GetService(typeof(ITaskCardService)) as ITaskCardService;
            if (taskCardService != null)
            {
                // The assertion expects at most one application palette with this name. Only the
                // first palette is used, and an as-cast returns null if its view has another type.
                System.Diagnostics.Debug.Assert(taskCardService.FindApplicationPalettes(taskcardName).Length <= 1);
                IViewFrame[] viewFrames = taskCardService.FindPalettes(taskcardName);
                if (viewFrames != null && viewFrames.GetLength(0) > 0)
                {
                    IViewFrame viewFrame = viewFrames[0];
                    if (viewFrame != null)
                    {
                        return viewFrame.View as TView;
                    }
                }
            }
            return default(TView);
        }

        protected void OnCodeBlockPropertyChanged(string property)
        {
            // Only name changes refresh the title, and only while a frame is set. Other property
            // changes are ignored.
            if (property == "AbsoluteName" || property == "Name")
            {
                if (ViewFrame != null)
                    UpdateEditorTitle();
            }
        }


        /// <summary>
        /// Taskcard registrating methods are separated here
        /// Note that we always will register if the predecessor taskcard was registered, in other words
        /// the order does matter
        /// Note that some taskcard visibility must be set from the outside eg. check for BRIVOBEX supportes within
        /// CheckforTriggerCondition
        /// </summary>
        protected void InstallRegistersPalette()
        {
            // The registers palette is shown only when the dynamic palette exists and the block's
            // PLC is a classic one. The view is then published under the RegistersView type.
            if (ViewFrame == null)
                return;

            ITaskCardService taskCardService = ViewFrame.GetService(typeof(ITaskCardService)) as ITaskCardService;

            if (taskCardService == null)
                return;

            if (!taskCardService.ExistDynamicPalette("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.Registers"))
                return;

            var cib = this.BlockEditorLogicBase.CodeBlock as ITargetInfoProvider;

            if (!cib.PLC.IsClassicPLC)
                return;

            var viewFrame = taskCardService.ShowDynamicPalette("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.Registers");

            LanguageServiceContainer.AddService(typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.RegistersView), viewFrame.View as RegistersView);
        }

        /// <summary>
        /// Generates a new favourites control and register all important properties
        /// </summary>
        /// <returns>A new favourites control</returns>
        protected Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.FavouritesControl CreateFavouritesControl()
        {
            // The toolbar height of 38 logical pixels is scaled for the current DPI, and its
            // visibility follows the favourites manager's setting.
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.FavouritesControl result =
                new Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.FavouritesControl(this)
                    {
                        Location = new Point(0,0),
                        Size = new Size(Width, DpiAwarenessHelper.GetScaledValue(38)),
                        Dock = DockStyle.Top,
                        TabIndex = 0,
                        ToolbarMode = true,
                        Spacing = 2,
                        Name = "FavouritesInEditor",
                        Visible = FavoritesManager.ShowFavouritesInEditor,
                        WorkingContext = WorkingContext,
                        ViewFrame = ViewFrame,
                    };

            // Compare targets get neither an instruction service nor a favourites manager, which
            // matches RegisterInstructionBrowser skipping them.
            if (BlockEditorLogicBase.EditorMode != EditorMode.CompareTarget)
            {
                result.InstructionService = InstructionService;
                result.FavouritesManager = FavoritesManager;
            }
            return result;
        }

        /// <summary>
        /// Updates a generated favourites control to the current block
        /// </summary>
        /// <param name="favoritesControl">The favourites control to update</param>
        protected void UpdateFavouritesControl(ref Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.FavouritesControl favoritesControl)
        {
            // The ref parameter is never reassigned. Only the control's context and frame are
            // refreshed, plus the services outside compare mode.
            favoritesControl.WorkingContext = WorkingContext;
            favoritesControl.ViewFrame = ViewFrame;

            if (BlockEditorLogicBase.EditorMode != EditorMode.CompareTarget)
            {
                favoritesControl.InstructionService = InstructionService;
                favoritesControl.FavouritesManager = FavoritesManager;
            }
        }

        protected virtual void ShowTriggerConditionToolbar()
        {
            if (m_TriggerConditionToolbar != null)
            {
                m_TriggerConditionToolbar.Visible = true;
            }
        }

        protected virtual void HideTriggerConditionToolbar()
        {
            if (m_TriggerConditionToolbar != null)
            {
                m_TriggerConditionToolbar.Visible = false;
            }
        }

        private bool CanActivateTaskcards()
        {
            // Taskcards are activated only when this editor's frame is the docked editor. Because
            // EditorFrame is null for a closed frame, a closed editor never qualifies.
            return !IsClosing && m_ActiveEditorService != null && (m_ActiveEditorService.DockedEditor == EditorFrame);
        }

        private void InitializeCpuPanel()
        {
            IOnlineToolsPalette onlineToolPalette = LanguageServiceContainer.GetLanguageService(typeof(IOnlineToolsPalette)) as IOnlineToolsPalette;
            if (onlineToolPalette != null)
            {
                // The attribute set is fetched with true. When it has no target, the palette is
                // left uninitialised.
                ICoreAttributes coreAttribute = (ICoreAttributes)m_BlockEditorLogicBase.CodeBlock.CoreObject.GetAttributeSet(typeof(ICoreAttributes), true);
                if (coreAttribute.Target != null)
                {
                    onlineToolPalette.Init(coreAttribute.Target);
                }
            }
        }

        private void UpdateEditorIcon(IPropertyAdapter finalIconAdapter)
        {
            if (finalIconAdapter != null)
            {
                // Property values that are not an ImageResource are ignored. The icon is rendered
                // at 16 by 16 logical pixels, converted to device size.
                ImageResource finalIcon = finalIconAdapter.PropertyValue as ImageResource;
                if (finalIcon != null)
                {
                    IEditorFrame editorFrame = ViewFrame.GetService(typeof(IEditorFrame)) as IEditorFrame;
                    if (editorFrame != null)
                    {
                        editorFrame.Icon =
                            finalIcon.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                    }
                }
            }
        }

        private void RegisterErrorView()
        {
            // The normal error view name is tried first and the compare-view name second. If
            // neither tool window exists, nothing is wired.
            string errorViewName = BlockEditorLogicBase.NameProvider.ErrorViewName;
            IView errorViewPalette = FindToolControl(errorViewName);
            if (errorViewPalette == null)
            {
                errorViewName = BlockEditorLogicBase.NameProvider.ErrorViewCompareName;
                errorViewPalette = FindToolControl(errorViewName);
            }

            if (errorViewPalette == null)
            {
                return;
            }

            IFeedbackContext feedbackContext = m_BlockEditorLogicBase.FeedbackContext;
            IFeedbackView feedbackView =
                errorViewPalette.GetService(typeof(IFeedbackView)) as IFeedbackView;
            if ((feedbackView == null) || (feedbackContext == null))
            {
                return;
            }

            // A feedback view that already has a context is left bound to it. Only an unbound view
            // is initialised, inside the scope object returned by Init.
            if (feedbackView.FeedbackContext == null)
            {
                using (feedbackView.Init())
                {
                    feedbackView.FeedbackContext = feedbackContext;
                    feedbackView.GenericBrowserId = errorViewName;
                }
            }

            // m_FeedbackView is also set by RegisterSuggestionView, so it holds whichever view was
            // registered last.
            m_FeedbackView = feedbackView;

            // The view is published under a string key, not a type, so lookups must use this exact
            // key.
            this.LanguageServiceContainer.AddService("SyntaxErrorView", m_FeedbackView);
        }

        private void RegisterSuggestionView()
        {
            // If the suggestion view name finds no tool window, the name provider's compare error
            // view name is tried instead.
            string suggestionViewName = BlockEditorLogicBase.NameProvider.SuggestionViewName;
            IView suggestionViewPalette = this.FindToolControl(suggestionViewName);
            if (suggestionViewPalette == null)
            {
                suggestionViewName = BlockEditorLogicBase.NameProvider.ErrorViewCompareName;
                suggestionViewPalette = FindToolControl(suggestionViewName);
            }

            if (suggestionViewPalette == null)
            {
                return;
            }

            // The logic object creates a separate feedback context for the suggestions, and the
            // view is published under its own string key.
            IFeedbackContext feedbackContext = m_BlockEditorLogicBase.CreateFeedbackContext("DevGuide");
            IFeedbackView feedbackView =
                suggestionViewPalette.GetService(typeof(IFeedbackView)) as IFeedbackView;
            if ((feedbackView == null) || (feedbackContext == null))
            {
                return;
            }

            if (feedbackView.FeedbackContext == null)
            {
                using (feedbackView.Init())
                {
                    feedbackView.FeedbackContext = feedbackContext;
                    feedbackView.GenericBrowserId = suggestionViewName;
                }
            }

            m_FeedbackView = feedbackView;

            LanguageServiceContainer.AddService("SimpleSuggestionView", feedbackView);
        }

        protected virtual void RegisterTriggerConditionPalette()
        {
            if (m_ViewFrame != null)
            {
                // Both the trigger condition and call stack views are published in the language
                // container and given the logic object. Their unregister methods only clear that
                // logic reference.
                TriggerConditionView triggerConditionView = FindTaskControl<TriggerConditionView>(m_BlockEditorLogicBase.NameProvider.TriggerConditionViewName);
                if (triggerConditionView != null)
                {
                    LanguageServiceContainer.AddService(typeof(TriggerConditionView), triggerConditionView);
                    triggerConditionView.BlockEditorLogic = BlockEditorLogicBase;
                }
            }
        }

        protected virtual void UnregisterTriggerConditionPalette()
        {
            if (m_BlockEditorLogicBase == null)
            {
                return;
            }

            // The view is read back from the language container, not searched among the palettes
            // again.
            TriggerConditionView triggerConditionView = LanguageServiceContainer.GetLanguageService<TriggerConditionView>();
            if (triggerConditionView != null)
            {
                triggerConditionView.BlockEditorLogic = null;
            }
        }

        private void RegisterCallStackPalette()
        {
            if (m_ViewFrame != null)
            {
                CallStackView callStackView = FindTaskControl<CallStackView>(CallStackPaletteName);
                if (callStackView != null)
                {
                    LanguageServiceContainer.AddService(typeof(CallStackView), callStackView);
                    callStackView.BlockEditorLogic = BlockEditorLogicBase;
                }
            }
        }

        private void UnregisterCallStackPalette()
        {
            if (m_BlockEditorLogicBase == null)
            {
                return;
            }

            CallStackView callstackview = LanguageServiceContainer.GetLanguageService(typeof(CallStackView)) as CallStackView;

            if (callstackview != null)
            {
                callstackview.BlockEditorLogic = null;
            }
        }

        private void UnregisterOnlineToolsPalette()
        {
            // The service is removed only if it is registered. OnCodeBlockChanging and
            // OnCodeBlockChanged call this method and its register counterpart, so the palette
            // follows a block change.
            IOnlineToolsPalette onlineToolPalette = null;
            if (m_BlockEditorLogicBase != null)
            {
                onlineToolPalette = LanguageServiceContainer.GetLanguageService(typeof (IOnlineToolsPalette)) as IOnlineToolsPalette;
            }

            if (onlineToolPalette != null)
            {
                LanguageServiceContainer.RemoveService(typeof (IOnlineToolsPalette));
            }
        }

        private void RegisterOnlineToolsPalette()
        {
            if (m_ViewFrame != null)
            {
                IOnlineToolsPalette onlineToolsPalette =
                    FindTaskControl(
                        "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.OnlineCPU") as
                    IOnlineToolsPalette;
                if (onlineToolsPalette != null)
                {
                    LanguageServiceContainer.AddService(typeof (IOnlineToolsPalette), onlineToolsPalette);
                }
            }
        }

        private void RegisterBreakpointPalette()
        {
            if (m_ViewFrame != null)
            {
                // The controller target and the name provider are pushed before the null check,
                // which is fine because both helpers ignore a null palette.
                BreakpointView breakpointPalette = FindTaskControl<BreakpointView>(BreakpointPaletteName);

                RegisterCpuToBreakpointPalette(breakpointPalette);
                RegisterNameProviderToBreakpointPalette(breakpointPalette);

                if (breakpointPalette != null)
                {
                    LanguageServiceContainer.AddService(typeof(IBreakpointView), breakpointPalette);
                }
            }
        }

        private void UnregisterBreakpointPalette()
        {
            if (m_BlockEditorLogicBase == null)
            {
                return;
            }

            BreakpointView breakpointPalette = LanguageServiceContainer.GetLanguageService<IBreakpointView>() as BreakpointView;
            if (breakpointPalette != null)
            {
                UnregisterCpuToBreakpointPalette(breakpointPalette);
                UnregisterNameProviderToBreakpointPalette(breakpointPalette);
            }
        }

        private void RegisterMonitoringStructuresToolWindow()
        {
            // Monitoring structures are set up only for non-classic target contexts, and only when
            // a frame, a non-empty view id and a tool window service are all present.
            if (IsMonitoringStructuresSupported())
            {
                if (m_ViewFrame == null)
                {
                    return;
                }

                string monitoringStructuresTaskCardId = BlockEditorLogicBase.NameProvider.MonitoringStructuresViewId;
                if (string.IsNullOrEmpty(monitoringStructuresTaskCardId))
                {
                    return;
                }

                IToolWindowService toolWindowService = m_ViewFrame.GetService<IToolWindowService>();
                if (toolWindowService == null)
                {
                    return;
                }

                var monitoringStructuresProxy = new MonitoringStructuresProxy(toolWindowService, monitoringStructuresTaskCardId);
                monitoringStructuresProxy.LanguageServiceProvider = BlockEditorLogicBase.LanguageServiceContainer;
                monitoringStructuresProxy.EditorSupport = CreateEditorMonitoringStructuresSupport();

                // The logic object's MonitorValue points at the proxy, and the controller listens
                // to this control's SelectionDistributor. Both are undone in
                // UnregisterMonitoringStructuresToolWindow.
                BlockEditorLogicBase.MonitorValue = monitoringStructuresProxy;
                m_MonitoringStructuresController = new MonitoringStructuresController(monitoringStructuresProxy);
                m_MonitoringStructuresController.Attach(new Siemens.Welrator.PlcLanguages.BlockEditorFrame.MonitoringStructuresSelectionProvider(SelectionDistributor));
            }
        }

        private bool IsMonitoringStructuresSupported()
        {
            bool classicTargetContext = TargetContextUtilities.IsClassicTargetContext(BlockEditorLogicBase.CodeBlock);
            return !classicTargetContext;
        }

        private void UnregisterMonitoringStructuresToolWindow()
        {
            if (m_MonitoringStructuresController != null)
            {
                m_MonitoringStructuresController.Detach();
                m_MonitoringStructuresController = null;
                // This runs in Dispose before the logic object is cleared, so BlockEditorLogicBase
                // is still available here.
                BlockEditorLogicBase.MonitorValue = null;
            }
        }

        private void RegisterCpuToBreakpointPalette(BreakpointView breakpointPalette)
        {
            // The code block is cast directly to ITargetInfoProvider, so it must implement that
            // interface.
            if (breakpointPalette != null && breakpointPalette.ViewDomainLogic != null)
            {
                breakpointPalette.ViewDomainLogic.Target = ((ITargetInfoProvider)m_BlockEditorLogicBase.CodeBlock).ControllerTarget;
            }
        }

        private void UnregisterCpuToBreakpointPalette(BreakpointView breakpointPalette)
        {
            if (breakpointPalette != null && breakpointPalette.ViewDomainLogic != null)
            {
                breakpointPalette.ViewDomainLogic.Target = null;
            }
        }

        private void RegisterNameProviderToBreakpointPalette(BreakpointView breakpointPalette)
        {
            if (breakpointPalette != null)
            {
                breakpointPalette.NameProvider = m_BlockEditorLogicBase.NameProvider;
            }
        }

        private void UnregisterNameProviderToBreakpointPalette(BreakpointView breakpointPalette)
        {
            if (breakpointPalette != null)
            {
                breakpointPalette.NameProvider = null;
            }
        }

        private void UpdateEditorState()
        {
            // The editor state is left untouched when there is no frame or the editor is closing.
            if (ViewFrame == null || IsClosing)
            {
                return;
            }

            var isFailsafe = IecplUtilitiesFacade.Instance.IsFailsafeBlock(BlockEditorLogicBase.CodeBlock);
            var isProgStatus = IsProgramStatusRunning();
            var isOnline = BlockEditorLogicBase.CodeBlock.IsOnlineBlock();
            var isInHalt = IsInHalt();
            IEditorFrame editorFrame = ViewFrame.GetService<IEditorFrame>();
            // Running program status, an online block or a halted device makes the state partially
            // online, and the failsafe flag chooses the variant. For example, a failsafe block
            // with program status running gives FailSafePartiallyOnline, while an offline,
            // non-failsafe, non-halted block gives Normal.
            editorFrame.EditorState = (isProgStatus || isOnline || isInHalt)
                ? (isFailsafe
                    ? EditorState.FailSafePartiallyOnline
                    : EditorState.PartiallyOnline)
                : (isFailsafe
                    ? EditorState.FailSafe
                    : EditorState.Normal);
        }

        protected virtual bool IsInHalt()
        {
            bool inHalt = false;
            // Without a device the editor is never reported as in halt.
            if (OnlineManager.Device != null)
            {
                inHalt = (OnlineManager.Device.GetCondition() == Condition.Halt);
            }
            return inHalt;
        }

        protected virtual bool IsProgramStatusRunning()
        {
            return OnlineManager.IsProgramStatusRunning;
        }

        /// <summary>
        /// Navigates to a ProDiag search result if the arguments describe one.
        /// </summary>
        /// <param name="arguments">The arguments to apply</param>
        private void ApplyProDiagArguments(NameObjectCollection arguments)
        {
            // The navigator is loaded by id with false. If it is not available, the arguments are
            // not used for ProDiag navigation.
            IProDiagGsrNavigator proDiagNavigator = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.UI.ProDiagFbEditor.ProDiagGsrNavigator", false) as IProDiagGsrNavigator;

            if (proDiagNavigator == null)
            {
                return;
            }

            proDiagNavigator.TryToNavigateToProDiagSearchResultInSupervisionPropertiesGrid(arguments, CommandProcessor);
        }

        #endregion ---------- protected methods ----------

        #region ---------- event handling ----------

        private void HandleOnlineManagerConditionChanged(object sender, EventArgs e)
        {
            this.UpdateEditorState();
        }

        private void HandleOnlineManagerProgramStatusChanged(object sender, ProgramStatusChangedEventArgs e)
        {
            // Only switching program status on or off refreshes the editor state and the
            // breakpoint palette. Other change kinds are ignored.
            if (e.Change == ProgramStatusChange.On || e.Change == ProgramStatusChange.Off)
            {
                this.UpdateEditorState();

                IBreakpointView breakpointPalette = LanguageServiceContainer.GetLanguageService(typeof(IBreakpointView)) as IBreakpointView;
                // Refresh BreakpointsPanel when Program Status has changed
                if (breakpointPalette != null)
                {
                    breakpointPalette.HandleProgramStatusChanged();
                }
            }
        }

        private void HandleBlockEditorLogicBaseStateChanged(object sender, BlockEditorLogicStateChangedEventArgs e)
        {
            OnBlockEditorLogicStateChanged(e);
        }

        private void HandleBlockEditorLogicBaseOpenModeChanged(object sender, EventArgs e)
        {
            // OpenModeChanged can arrive while the control is disposing, and the title is then not
            // touched.
            if (Disposing || IsDisposed)
            {
                return;
            }
            UpdateEditorTitle();
        }

        private void HandleBlockEditorLogicBaseCodeBlockChanging(object sender, CodeBlockChangingEventArgs e)
        {
            OnCodeBlockChanging(e);
        }

        private void HandleBlockEditorLogicBaseCodeBlockChanged(object sender, CodeBlockChangedEventArgs e)
        {
            OnCodeBlockChanged(e);
        }

        protected virtual void OnBlockEditorLogicStateChanged(BlockEditorLogicStateChangedEventArgs blockEditorLogicStateChangedEventArgs)
        {
            if (blockEditorLogicStateChangedEventArgs == null)
            {
                throw new System.ArgumentNullException("blockEditorLogicStateChangedEventArgs");
            }
            // Working shows the fading overlay and Idle hides it. Any other state leaves the
            // overlay as it is.
            switch (blockEditorLogicStateChangedEventArgs.NewState)
            {
                case BlockEditorLogicState.Idle:
                    this.HideFadingForm();
                    break;
                case BlockEditorLogicState.Working:
                    this.ShowFadingForm();
                    break;

            }
        }

        private void ShowFadingForm()
        {
            // The overlay is shown only while the frame is visible. FadingForm is created lazily
            // here if it does not exist yet.
            if (ViewFrame.Visible)
            {
                FadingForm.InitializeAndShow(this);
            }
        }

        private void HideFadingForm()
        {
            // Hiding always starts the fade-out with the value 1000. Reading FadingForm creates
            // the form if it has not been created before.
            FadingForm.BeginFadeOut(1000);
        }

        protected virtual void OnCodeBlockChanging(CodeBlockChangingEventArgs e)
        {
            // Registrations tied to the old block are removed before the block changes and
            // recreated afterwards, so icon, title, name and online tools handlers follow the new
            // block.
            UnregisterBlockProperties();
            UnregisterOnlineToolsPalette();
        }

        protected virtual void OnCodeBlockChanged(CodeBlockChangedEventArgs e)
        {
            RegisterBlockProperties();
            RegisterOnlineToolsPalette();
        }

        protected virtual void HandleChildControlGotFocus(object sender, EventArgs e)
        {
            // Child controls that are not IUIControl are wrapped, and a new wrapper is created on
            // each focus event.
            LastActiveChildUIControl = (sender is IUIControl) ? (IUIControl) sender : new UIControlNonWindowlessWrapper((Control) sender);
        }

        protected virtual void OnPostScroll(object sender, EventArgs e)
        {
        }

        protected virtual void OnPreScroll(object sender, EventArgs e)
        {
        }

        private void HandleActiveEditorServiceActiveViewChanged(object sender, ActiveViewEventArgs e)
        {
            System.Diagnostics.Debug.Assert(m_ActiveEditorService != null);
            // The online manager is notified only when the newly active view is this editor.
            if ((m_ActiveEditorService.ActiveView == this) && (OnlineManager != null))
            {
                OnlineManager.OnViewFrameActivated();
            }
        }

        private void HandleViewFrameActivated(object sender, EventArgs e)
        {
            if (OnlineManager != null)
            {
                OnlineManager.OnViewFrameActivated();
            }

            // Every frame activation restores focus to the last active control, except when the
            // frame's ViewId matches the ProDiag editor id.
            if (m_ViewFrame.ViewId != s_proDiagFbEditorViewId)
            {
                this.RestoreFocus();
            }
        }

        private void HandleViewFrameVisibleChanged(object sender, EventArgs e)
        {
            // A visibility change refreshes the toolbar. UpdateToolbar itself ignores the call
            // while the editor is closing or disposed.
            UpdateToolbar();
        }

        private void HandleEditorFrameActivated(object sender, EventArgs e)
        {
            // Activation of the grandparent frame can arrive after Dispose has cleared the logic
            // object, so both references are checked first.
            if (m_BlockEditorLogicBase != null && OnlineManager != null)
            {
                OnlineManager.OnViewFrameActivated();
            }
        }

        private void HandleFinalIconAdapterPropertyChanged(object sender,PropertyAdapterUpdateEventArgs e)
        {
            UpdateEditorIcon(sender as IPropertyAdapter);
        }

        private void HandleCurrentFormDeactivate(object sender, EventArgs eventArgs)
        {
            // If the control now belongs to another form or to none, the old form's handler is
            // removed and the activator disposed. A later EnsureDragDropScrollingActivatorCreated
            // then binds to the new form. If the form is the same, nothing changes.
            Form currentForm = FindForm();
            if (m_CurrentForm != currentForm)
            {
                if (m_CurrentForm != null)
                {
                    m_CurrentForm.Deactivate -= HandleCurrentFormDeactivate;
                }

                m_CurrentForm = null;

                if (m_DragDropScrollingActivator != null)
                {
                    m_DragDropScrollingActivator.Dispose();
                    m_DragDropScrollingActivator = null;
                }
            }
        }
        #endregion ---------- event handling ----------

        public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

        /// <summary>
        /// CalculatePointToScreen uses this converter when it is set and falls back to the standard
        /// PointToScreen otherwise.
        /// </summary>
        public Func<Point, Point> PointToScreenCalculator { get; set; }

        public IUIControl ParentUIControl
        {
            get
            {
                // Every call wraps the parent in a new wrapper object, so two reads do not return
                // the same instance.
                return Parent != null ? new UIControlNonWindowlessWrapper(Parent) : null;
            }
        }

        public object Instance
        {
            get { return this; }
        }

        public void RemoveUIControl(IUIControl control)
        {
            AbstractUIControlNonWindowless.RemoveUIControlfromCollection(control, Controls);
        }

        public void AddUIControl(IUIControl control)
        {
            AbstractUIControlNonWindowless.AddUIControlToCollection(control, Controls);
        }

        public IList<IUIControl> ChildControls
        {
            get
            {
                return AbstractUIControlNonWindowless.CreateChildControlCollection(this);
            }
        }

        public int GetChildIndex(IUIControl child)
        {
            return AbstractUIControlNonWindowless.FindChildIndex(child, Controls);
        }

        public virtual IUIControl ActiveUIControl
        {
            get
            {
                // ActiveUIControl also wraps the current ActiveControl anew on every call, and
                // returns null when no child is active.
                return ((ActiveControl != null) ? new UIControlNonWindowlessWrapper(ActiveControl) : null);
            }
        }

        public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle)
        {
            DrawToBitmap(bmp, targetRectangle);
        }

        public bool PaintElementAndChildren(Rectangle targetBounds, Graphics g, PaintEventArgs p)
        {
            // The base control does no custom painting here and reports false to the caller.
            return false;
        }

        public Point LocationToHostElement
        {
            // This control is not hosted inside another element, so asking for its location
            // relative to a host throws.
            get { throw new System.NotSupportedException("There is no HostElement."); }
        }

        /// <summary>
        /// Gets the entity name provider. (ICompareEditorSourceOrTargetThatProvidesEntityNameProvider)
        /// </summary>
        IEntityNameProvider ICompareEditorSourceOrTargetThatProvidesEntityNameProvider.EntityNameProvider
        {
            get { return EntityNameProvider; }
        }

        EditorMode ICompareEditorSourceOrTargetThatProvidesEntityNameProvider.EditorMode
        {
            get { return BlockEditorLogicBase.EditorMode; }
        }

        /// <summary>
        /// This serializable struct holds an intellisense state and a scaling value, so it can be
        /// stored as session data.
        /// </summary>
        [Serializable]
        internal struct BlockEditorBaseSessionState
        {
            public object IntellisenseSessionState { get; set; }

            public int Scaling { get; set; }
        }

        /// <summary>
        /// Translate a client point to a screen position - UI control / Instruction Palette D&d related function
        /// </summary>
        /// <param name="point">the client point</param>
        /// <returns>screen point</returns>
        public Point CalculatePointToScreen(Point point)
        {
            // A converter injected through PointToScreenCalculator takes precedence over the
            // standard WinForms conversion.
            return PointToScreenCalculator != null ? PointToScreenCalculator(point) : PointToScreen(point);
        }

        /// <summary>
        /// These explicit IBlockEditorControlBase and IUIControl members forward directly to the
        /// base Control members of the same name.
        /// </summary>
        bool IBlockEditorControlBase.IsHandleCreated
        {
            get
            {
                return base.IsHandleCreated;
            }
        }

        bool IBlockEditorControlBase.Disposing
        {
            get
            {
                return base.Disposing;
            }
        }

        Form IBlockEditorControlBase.ParentForm
        {
            get
            {
                return base.ParentForm;
            }
        }

        string IUIControl.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        bool IUIControl.Focus()
        {
            return base.Focus();
        }

        void IUIControl.Select()
        {
            base.Select();
        }

        /// <summary>
        /// Handlers attached through the interface end up on the base Control events, so they can
        /// be removed either through the interface or directly on the control.
        /// </summary>
        event EventHandler IUIControl.GotFocus
        {
            add
            {
                base.GotFocus += value;
            }
            remove
            {
                base.GotFocus -= value;
            }
        }

        event EventHandler IUIControl.LostFocus
        {
            add
            {
                base.LostFocus += value;
            }
            remove
            {
                base.LostFocus -= value;
            }
        }

        event DragEventHandler IUIControl.DragOver
        {
            add
            {
                base.DragOver += value;
            }
            remove
            {
                base.DragOver -= value;
            }
        }

        event CancelEventHandler IUIControl.Validating
        {
            add
            {
                base.Validating += value;
            }
            remove
            {
                base.Validating -= value;
            }
        }

        event KeyEventHandler IUIControl.KeyDown
        {
            add
            {
                base.KeyDown += value;
            }
            remove
            {
                base.KeyDown -= value;
            }
        }

        void IUIControl.Invalidate()
        {
            base.Invalidate();
        }

        bool IUIControl.ContainsFocus
        {
            get
            {
                return base.ContainsFocus;
            }
        }

        Graphics IUIControl.CreateGraphics()
        {
            return base.CreateGraphics();
        }

        Rectangle IUIControl.Bounds
        {
            get
            {
                return base.Bounds;
            }
            set
            {
                base.Bounds = value;
            }
        }

        Size IUIControl.Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        Point IUIControl.Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        int IUIControl.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        int IUIControl.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        Size IUIControl.ClientSize
        {
            get
            {
                return base.ClientSize;
            }
        }

        int IUIControl.Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        int IUIControl.Bottom
        {
            get
            {
                return base.Bottom;
            }
        }

        bool IUIControl.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        bool IUIControl.IsDisposed
        {
            get
            {
                return base.IsDisposed;
            }
        }

        Point IUIControl.PointToScreen(Point point)
        {
            return base.PointToScreen(point);
        }

        Point IUIControl.PointToClient(Point point)
        {
            return base.PointToClient(point);
        }

        void IUIControl.SuspendLayout()
        {
            base.SuspendLayout();
        }

        void IUIControl.ResumeLayout()
        {
            base.ResumeLayout();
        }

        int IUIControl.TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        bool IUIControl.TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                base.TabStop = value;
            }
        }

        /// <summary>
        /// Wrap a control to avoid implementing a full specified block imposter.
        /// </summary>
        protected class BlockImposter : IServiceProvider, IBrowsable, IAccessObjectProvider
        {
            /// <summary>
            /// The wrapped core object must be non-null and implement IBrowsable; the constructor
            /// enforces both. The browsing members depend on it.
            /// </summary>
            private readonly ICoreObject m_CoreObject;
            private readonly bool m_ReadOnly;
            private IBlockNameFromLibraryHandler m_BlockNameFromLibraryHandler;

            public BlockImposter(ICoreObject coreObject, bool readOnly = false)
            {
                if (coreObject == null)
                {
                    throw new ArgumentNullException("coreObject");
                }

                if (!(coreObject is IBrowsable))
                {
                    throw new ArgumentException("coreObject does not implement IBrowsable");
                }
                m_ReadOnly = readOnly;

                m_CoreObject = coreObject;
            }

            /// <summary>
            /// Gets a service object that is supported by the block, e.g. a coreAttribute object.
            /// </summary>
            /// <param name="serviceType">The type of the desired service object</param>
            /// <returns>The object</returns>
            public Object GetService(Type serviceType)
            {
                // Requests are resolved in a fixed order: IAccessObjectProvider returns the
                // imposter itself, and ICoreObject and IBrowsable return the wrapped object. An
                // IPropertyContainer request in read-only mode gets a wrapper, and everything else
                // goes to the core object.
                if (serviceType == typeof (IAccessObjectProvider))
                {
                    return this;
                }

                if (serviceType == typeof (ICoreObject))
                {
                    return m_CoreObject;
                }

                if (serviceType == typeof (IBrowsable))
                {
                    return m_CoreObject as IBrowsable;
                }

                IServiceProvider serviceProvider = m_CoreObject as IServiceProvider;

                // In read-only mode the property container is wrapped. Library blocks get a
                // further wrapper from the library handler on top of the read-only one.
                if (m_ReadOnly && serviceType == typeof(IPropertyContainer) && serviceProvider != null)
                {
                    var propertyContainer = serviceProvider.GetService<IPropertyContainer>();
                    var readOnlyPropertyContainer = new ReadOnlyPropertyContainer(propertyContainer);

                    if (BlockNameFromLibraryHandler.IsLibraryBlock())
                    {
                        return BlockNameFromLibraryHandler.GetBlockNameFromLibraryReadOnlyPropertyContainer(readOnlyPropertyContainer);
                    }

                    return readOnlyPropertyContainer;
                }
                
                // A core object that is not an IServiceProvider provides no further services.
                return serviceProvider == null ? null : serviceProvider.GetService(serviceType);
            }


            /// <summary>
            /// Return the IBrowsableTypeInfo of the object.
            /// </summary>
            /// <returns>the IBrowsableType info for the underlying object.</returns>
            public IBrowsableTypeInfo GetBrowsableType()
            {
                // These browsing members cast the core object to IBrowsable and delegate, relying
                // on the constructor's check.
                return ((IBrowsable)m_CoreObject).GetBrowsableType();
            }

            /// <summary>
            /// Executes the query and returns the specified configuration according to the overload called.
            /// </summary>
            /// <param name="relationNames">range of relation names to retrieve. null for all relations</param>
            /// <param name="filter">The effective filter for the relation names provided.</param>
            /// <param name="sorter">The effective sorter for the relation names provided.</param>
            /// <param name="preloadAttributes">A range of attributes to preload.</param>
            /// <param name="collectionBehavior">Providing knowledge about the collection behavior</param>
            /// <returns>The related objects collection.</returns>
            public IBrowsableCollection GetRelatedObjects(
                string[] relationNames,
                IBrowsingFilter filter,
                IBrowsingSorter sorter,
                string[] preloadAttributes,
                BrowsableCollectionBehavior collectionBehavior)
            {
                return ((IBrowsable)m_CoreObject).GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
            }

            /// <summary>
            /// Indicates whether the browsable is a link.
            /// </summary>
            /// <value>True when it is a link</value>
            public bool IsLink
            {
                get { return ((IBrowsable)m_CoreObject).IsLink; }
            }

            /// <summary>
            /// Determines whether the browsable supports MultiRelationQueries or not
            /// </summary>
            public bool SupportsMultiRelationQuery
            {
                get { return ((IBrowsable)m_CoreObject).SupportsMultiRelationQuery; }
            }

            public bool IsDeleted
            {
                get { return ((IBrowsable)m_CoreObject).IsDeleted; }
            }

            /// <summary>
            /// Each call returns a new one-element array holding the wrapped core object.
            /// </summary>
            public ICoreObject[] GetAccessObjects()
            {
                return new ICoreObject[]{m_CoreObject};
            }

            private IBlockNameFromLibraryHandler BlockNameFromLibraryHandler
            {
                get
                {
                    // The library handler is created on first use and reads the core object
                    // through a lambda.
                    return m_BlockNameFromLibraryHandler ?? (m_BlockNameFromLibraryHandler = new BlockNameFromLibraryHandler(() => m_CoreObject));
                }
            }
        }
    }
}
