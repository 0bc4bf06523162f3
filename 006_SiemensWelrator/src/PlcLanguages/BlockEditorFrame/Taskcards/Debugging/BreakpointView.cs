using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
  /// <summary>
  /// BreakpointView - View für die Debugbreakpoints, Pendant zur BPT (Break Point Table)
  /// </summary>
  public class BreakpointView : IDlc, IView, IServiceProvider, ICommandTarget, IBreakpointView
  {
    #region  Member

    /// <summary>
    /// Domain Logik (Logik des Masters, der den Dlc verwendet)
    /// </summary>
    private BreakpointLogic m_ViewDomainLogic = null;

    /// <summary>
    /// WorkingContext vom Create übergeben
    /// </summary>
    private IWorkingContext m_WorkingContext = null;

    /// <summary>
    /// Control
    /// </summary>
    private IViewFrame m_ViewFrame = null;
    /// <summary>
    /// Created lazily by the Control getter and disposed and cleared by Close, so it is null before
    /// first access and after closing.
    /// </summary>
    private BreakpointControl m_BreakpointControl = null;

    /// <summary>
    /// Rebuilt whenever ViewFrame is assigned and cleared when the frame is replaced or set to
    /// null; UpdateToolbar does nothing while it is null.
    /// </summary>
    private ViewBlock m_ViewBlock = null;
    /// <summary>
    /// Cached after the first successful search in the BlockEditorControlBase getter and never
    /// cleared here, so later frame changes do not refresh it.
    /// </summary>
    private BlockEditorControlBase m_BlockEditorControlBase = null;    

    private NameProvider m_NameProvider;

    /// <summary>
    /// SelectionProvider des aktuellen Editors
    /// </summary>
    private ISelectionProvider m_SelectionProvider = null;

    /// <summary>
    /// Dienst für die aktive Ansicht
    /// </summary>
    private IActiveView m_ActiveEditorService = null;

    /// <summary>
    /// Gibt an, ob die BPL als letztes aktiv war
    /// </summary>
    private bool m_Active = false;
    #endregion

    #region  Properties

    /// <summary>
    /// Breakpoint Liste aktuell gültig für den aktuellen Block
    /// </summary>
    public IBreakpointListItem[] BreakpointList
    {
      get
      {
        // Reading Control creates the list control on first access, so this getter can build the
        // control and requires the domain logic to be set already.
        if (Control != null)
          return ((BreakpointControl)Control).BreakpointList;
        return null;
      }
    }

    /// <summary>
    /// Gibt die selektierten Breakpoints zurück
    /// </summary>
    public IBreakpointListItem[] SelectedBreakpoints
    {
      get
      {
        if (Control != null)
          return ((BreakpointControl)Control).SelectedBreakpoints;
        return null;
      }
    }

    /// <summary>
    /// Liefert die Editor Control eines DB-Editors oder eines FC-Editors welcher mit diesem Debugger verbunden ist.
    /// </summary>
    public BlockEditorControlBase BlockEditorControlBase
    {
      get
      {
        if (m_BlockEditorControlBase != null)
          return m_BlockEditorControlBase;
          
        // While no frame is assigned, the getter returns null and the next call searches again.
        if (ViewFrame != null)
        {
          // Zugriff aufs Editor Control
          IEditorPageFrame frame = ((IServiceProvider)ViewFrame).GetService(typeof(IEditorPageFrame)) as IEditorPageFrame;
          if (frame != null)
          {
            // Alle Kind-Frames nach dem Editor Control durchsuchen
            IEnumerable<IViewFrame> childFramesRecursive = ((IHierarchyFrame)frame).GetChildFramesRecursive<IViewFrame>();
            // The loop does not stop at the first match, so when several child frames hold an
            // editor control the last one found is kept.
            foreach (IViewFrame child in childFramesRecursive)
            {
              if (child.View is BlockEditorControlBase)
                m_BlockEditorControlBase = (BlockEditorControlBase)child.View;
            }
          }
        }
        return m_BlockEditorControlBase;
      }
    }    

    /// <summary>
    /// Liefert das Logik Objekt der Breakpoint-Ansicht
    /// </summary>
    public BreakpointLogic ViewDomainLogic { get { return m_ViewDomainLogic; } }

    /// <summary>
    /// Provider zur Namensbestimmung der einzelnen ListBox-Elemente
    /// </summary>
    public NameProvider NameProvider
    {
      get { return m_NameProvider; }
      set { m_NameProvider = value; }
    }
    
    /// <summary>
    /// ActiveView (ActiveEditor) des Breakpoint-Browsers
    /// </summary>
    public IView ActualView
    {
      get
      {
        if (m_ActiveEditorService != null)
          return m_ActiveEditorService.ActiveView;

        return null;
      }
    }

    /// <summary>
    /// Menu Service
    /// </summary>
    protected IMenuService MenuService
    {
      get
      {
        // Looked up through the DLC manager on every access rather than cached; throws if Attach
        // has not set the working context yet.
        return m_WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.Menu.MenuService") as IMenuService;
      }
    }

    /// <summary>
    /// Kommando Ziel (Kommunikation zwischen Editor und BreakpointBrowser)
    /// </summary>
    private ICommandTarget DomainLogicCommandTarget
    {
      get { return m_ViewDomainLogic; }
    }
    #endregion

    #region  Lifecycle
    /// <summary>
    /// Konstruktor
    /// </summary>
    public BreakpointView()
      : base()
    {
      m_Active = false;
    }

    /// <summary>
    /// Aktualisiert die Toolbar
    /// </summary>
    public virtual void UpdateToolbar()
    {
      // Nothing to refresh before a frame has been assigned, because the view block is only built
      // in the ViewFrame setter.
      if (m_ViewBlock == null)
        return;

      // A hidden panel skips the refresh; VisibleChanged triggers it again once the frame is
      // shown.
      if (ViewFrame == null || ViewFrame.Visible == false)
        return;

      m_ViewBlock.UpdateToolbar();
    }

    /// <summary>
    /// Erneuert alle Einträge der Breakpoint-Liste
    /// </summary>
    public void ActualizeControl()
    {
      if (m_BreakpointControl != null)
        m_BreakpointControl.Actualize();
    }

    /// <summary>
    /// Selektiert einen Breakpoint
    /// </summary>
    /// <param name="breakpoint">Zu selektierender Breakpoint</param>
    /// <param name="additional">Gibt an, ob die aktuelle Selektion gelöscht werden soll.</param>
    public void SelectBreakpoint(IBreakpointListItem breakpoint, bool additional)
    {
      if (Control != null)
        ((BreakpointControl)Control).SelectBreakpoint(breakpoint, additional);
    }

    /// <summary>
    /// Selektiert den logisch nächsten Eintrag der Breakpoint-Liste
    /// </summary>
    public void SelectNextBreakpoint()
    {
      if (Control != null)
        ((BreakpointControl)Control).SelectNextBreakpoint();
    }

    /// <summary>
    /// Item mit der uebergebenen Adresse updaten
    /// </summary>
    /// <param name="haltAddress">Breakpoint Adrsse</param>
    public IBreakpointListItem UpdateItem(IHaltAddress haltAddress)
    {
      // Unlike the other forwarders this has no null check, and the cast creates the control on
      // demand, so the domain logic must already be set.
      return ((BreakpointControl)Control).UpdateItem(haltAddress);
    }

    #endregion

    #region IDlc Member

    /// <summary>
    /// Liefert den WorkingContext der im Attach angegeben wurde.
    /// </summary>
    public IWorkingContext WorkingContext
    {
      get { return m_WorkingContext; }
    }

    /// <summary>
    /// <see cref="IDlc.PostAttach" />
    /// </summary>
    public void PostAttach()
    {
    }

    /// <summary>
    /// <see cref="IDlc.Attach" />
    /// </summary>
    public bool Attach(IWorkingContext workingContext)
    {
      if (workingContext == null)
        throw new ArgumentNullException("workingContext");

      m_WorkingContext = workingContext;

      // Both services are optional: if a lookup returns null, the matching handler is simply not
      // subscribed, and Close only unsubscribes what is non-null.
      m_SelectionProvider = m_WorkingContext.DlcManager.Load(
         "Siemens.Automation.CommonServices.SelectionProvider") as ISelectionProvider;
      
      if (m_SelectionProvider != null)
        m_SelectionProvider.SelectionChanged += new EventHandler(SelectionProvider_SelectionChanged);

      m_ActiveEditorService = m_WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.ActiveViewService") as IActiveView;
      if (m_ActiveEditorService != null)
        m_ActiveEditorService.ActiveViewChanged += new ActiveViewChangedEventHandler(ActiveEditorService_ActiveViewChanged);

      return true;
    }

    /// <summary>
    /// <see cref="IDlc.Clone" />
    /// </summary>
    public IDlc Clone(IWorkingContext workingContext)
    {
      // Klone werden nicht von der Referenzklasse aus erzeugt

      return null;
    }

    /// <summary>
    /// <see cref="IDlc.PreDetach" />
    /// </summary>
    public void PreDetach()
    {
    }

    /// <summary>
    /// <see cref="IDlc.Detach" />
    /// </summary>
    public void Detach()
    {
    }


    #region IDlc implementation

    /// <summary>
    ///   Indicates whether the dlc can be unloaded.
    /// </summary>
    public PreDetachResults CanUnload
    {
      get { return PreDetachResults.OK; }
    }

    /// <summary>
    ///   Liefert die volle Klassen Bezeichnung
    /// </summary>
    public string ClassName
    {
      get { return this.GetType().FullName; }
    }

    #endregion

    /// <summary>
    /// <see cref="IServiceProvider.GetService" />
    /// </summary>
    public object GetService(Type serviceType)
    {
      // Commands asked for through the service provider go straight to the domain logic, the same
      // target the explicit ICommandTarget members forward to.
      if (serviceType == typeof(ICommandTarget))
        return m_ViewDomainLogic;

      if (serviceType == typeof(IView))
        return this;

      if (serviceType == typeof(IViewFrame))
        return m_ViewFrame;

      return null;
    }

    /// <summary>
    /// <see cref="IDlc.ServiceProvider" />
    /// </summary>
    public IServiceProvider ServiceProvider
    {
      get { return this; }
    }

    #endregion

    #region IView Member

    /// <summary>
    /// Liefert die Ansichtssteuerung der Taskcard.
    /// </summary>
    public Control Control
    {
      get
      {
        // The control is built on first access, so SetDomainLogic must run before anything reads
        // Control, otherwise the factory and the palette update hit a null logic.
        if (m_BreakpointControl == null)
        {
          m_BreakpointControl = CreateBreakpointControl();

          // Subscribe to events
          m_BreakpointControl.BreakpointControlChangedEvent += new EventHandler(BreakpointControl_BreakpointControlChangedEvent);

          // Runs once, right after the control is created, not on later accesses.
          m_ViewDomainLogic.UpdateRegistersPalette();
        }

        return m_BreakpointControl;
      }
    }

    /// <summary>
    /// <see cref="IView.CanClose" />
    /// </summary>
    public bool CanClose()
    {
      // Darf immer geschlossen werden
      return true;
    }

    /// <summary>
    /// Liefert den ViewFrame, den diese Instanz des Layouters belegt.
    /// </summary>
    public IViewFrame ViewFrame
    {
      get { return m_ViewFrame; }
      set
      {
        //
        // Set previous Shell scope
        //
        if (m_ViewFrame != null)
        {
          // Dropping the old view block first keeps toolbar updates from reaching the previous
          // frame.
          m_ViewBlock = null;

          // Unsubscribe from events
          m_ViewFrame.VisibleChanged -= new EventHandler(ViewFrame_VisibleChanged);
        }

        // Set field after clearing previous shell scope because clearing it uses a value of m_ViewFrame.
        m_ViewFrame = value;

        if (m_ViewFrame != null)
        {
          // preset the view block manager
          m_ViewBlock = new ViewBlock(m_ViewFrame);

          // Subscribe to Events
          m_ViewFrame.VisibleChanged += new EventHandler(ViewFrame_VisibleChanged);
        }
      }
    }

    /// <summary>
    /// Methode wird aufgerufen wenn eine View geschlossen werden soll.
    /// </summary>
    public void Close()
    {
      // Unsubscribing before Dispose stops the disposed control from calling back into this view.
      if (m_BreakpointControl != null)
      {
        // Unsubscribe from events
        m_BreakpointControl.BreakpointControlChangedEvent -= new EventHandler(BreakpointControl_BreakpointControlChangedEvent);

        m_BreakpointControl.Dispose();
        m_BreakpointControl = null;
      }

      if (m_SelectionProvider != null)
      {
        m_SelectionProvider.SelectionChanged -= new EventHandler(SelectionProvider_SelectionChanged);
        m_SelectionProvider = null;
      }

      if (m_ActiveEditorService != null)
      {
        m_ActiveEditorService.ActiveViewChanged -= new ActiveViewChangedEventHandler(ActiveEditorService_ActiveViewChanged);
        m_ActiveEditorService = null;
      }

      // Set the view frame to null making it not disposed forcefully. Details:
      //
      // We cannot use the Dispose-pattern as the Dispose method is also called on a
      // workspace close. This would force the dispose of the control leaving the new
      // workspace with an invalid ui as the control is visible and set as selectable.
      ViewFrame = null;
    }
    #endregion

    /// <summary>
    /// <see cref="Siemens.Automation.FrameApplication.IView.SetPayload" />
    /// </summary>
    public void SetPayload(object payload)
    {
    }

    /// <summary>
    /// <see cref="Siemens.Automation.FrameApplication.IView.SetDomainLogic" />
    /// </summary>
    public void SetDomainLogic(IViewDomainLogic domainLogic)
    {
      // The cast throws if the logic passed in is not a BreakpointLogic.
      m_ViewDomainLogic = (BreakpointLogic)domainLogic;
    }

    #region ICommandTarget

    string ICommandTarget.CreateMacro(ICommand command)
    {
      // Every ICommandTarget member forwards to the domain logic and throws if SetDomainLogic has
      // not been called.
      return DomainLogicCommandTarget.CreateMacro(command);
    }

    CommandResult ICommandTarget.Execute(ICommand command)
    {
      return DomainLogicCommandTarget.Execute(command);
    }

    void ICommandTarget.GetDescription(ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
    {
      DomainLogicCommandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
    }

    Siemens.Automation.CommonServices.TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
      return DomainLogicCommandTarget.GetUndoBehavior(command);
    }

    bool ICommandTarget.IsResponsible(ICommand command)
    {
      return DomainLogicCommandTarget.IsResponsible(command);
    }

    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      return DomainLogicCommandTarget.UpdateCommandUI(command, updateUI);
    }
    #endregion    

    /// <summary>
    /// The toolbar is refreshed first, then every list entry is rebuilt for the new program state.
    /// </summary>
    void IBreakpointView.HandleProgramStatusChanged()
    {
      UpdateToolbar();
      ActualizeControl();
    }

    #region Update

    void IBreakpointView.UpdateToolbar()
    {
      UpdateToolbar();
    }
    #endregion

    /// <summary>
    /// Factory method of breakpoint control
    /// </summary>
    /// <returns>The created control</returns>
    protected virtual BreakpointControl CreateBreakpointControl()
    {
      return new BreakpointControl(m_ViewDomainLogic, NameProvider, MenuService, m_ViewDomainLogic.CommandProcessor);
    }

    void BreakpointControl_BreakpointControlChangedEvent(object sender, EventArgs e)
    {
      UpdateToolbar();
    }

    void SelectionProvider_SelectionChanged(object sender, EventArgs e)
    {
      UpdateToolbar();
    }

    /// <summary>
    /// Clears the selection in the breakpoint list
    /// </summary>
    private void ClearSelection()
    {
      ((BreakpointControl)Control).SelectBreakpoint(null, false);
    }

    /// <summary>
    /// Reagiert auf Änderungen der aktiven Ansicht.
    /// </summary>
    private void ActiveEditorService_ActiveViewChanged(object sender, ActiveViewEventArgs e)
    {
      // The selection is dropped only when this panel had been active and focus moves to a view
      // that is not a breakpoint view.
      if (m_Active && !(ActualView is BreakpointView))
      {
        ClearSelection();
        m_Active = false;
      }
      else if (ActualView is BreakpointView && ViewFrame != null && ViewFrame.Visible)
      {
        m_Active = true;
      }
    }

    private void ViewFrame_VisibleChanged(object sender, EventArgs e)
    {
      if (ViewFrame != null && ViewFrame.Visible)
        UpdateToolbar(); 
    }
  }
}
