/*
 * Hosts an editable grid of users with password authentication. Initialize must run first: it
 * reads the host's parameters and then builds the user container, the root browsable and the grid.
 * After that it hooks the password-authentication adapter and the config object's change event,
 * which together decide whether the grid is enabled. The AddNew, Delete and Common.Delete commands
 * are registered with the command router and change the container. OnOpcUaUsersUpdated keeps the
 * grid rows in step with the container, and validation marks empty passwords and bad names on grid
 * cells. Dispose unhooks every event subscribed here and releases the grid, providers and
 * mediator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonTrace;
using Siemens.Automation.DomainObject;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.FrameApplication.ViewManager.SubView;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement
{
  /// <summary>
  /// Opc user management cotrol.
  /// </summary>
  public class OpcUserManagement : UserControl, IUserControlInit, ICommandTarget, ISubView, IServiceProvider, IPersistSubView
  {
    #region members

    /// <summary>
    /// Root of the browsable tree shown by the grid. Its ChildBrowsables mirror the users in
    /// m_UserContainer and are kept in step by OnOpcUaUsersUpdated.
    /// </summary>
    private UserBrowsable m_RootBrowsable;
    /// <summary>
    /// Taken from the "ConfigObject" parameter. Its offline mode and read-only state gate the grid,
    /// and its ObjectChanged event is subscribed in Initialize and dropped in Dispose.
    /// </summary>
    private Basics.Basics.IConfigBase m_OpcUaConfigObject;            
    /// <summary>
    /// Set in Initialize and used to load the command router and the generic browser, so every
    /// member that loads through it needs Initialize to have run first.
    /// </summary>
    private IWorkingContext m_ViewWorkingContext;      
    private IList<IPropertyAdapter> m_PropertyAdapters;
    private ICommandRouter m_CommandRouter;
    private IServiceContainer m_ServiceContainer;
    private ControlCommandMediator m_ControlCommandMediator;
    /// <summary>
    /// Adapter for "OpcUaEnablePasswordAuthentication", found in Initialize; its boolean value
    /// takes part in deciding whether the grid is enabled. It stays null when no such adapter is
    /// passed, and the handlers then leave the grid's state alone.
    /// </summary>
    private IPropertyAdapter m_EnablePasswordAuthenticationAdapter;
    /// <summary>
    /// Parsed from the "ReadOnly" parameter; Boolean.TryParse writes false when the text is not a
    /// boolean.
    /// </summary>
    private bool m_IsReadOnlyControl;
    private Siemens.Automation.UI.Controls.Grid.Grid m_BrowsableGrid;
    /// <summary>
    /// Created in InitializeComponent and filled from the "OpcUaUserContainer" adapter. It is the
    /// source that the validation loops and row synchronisation walk over.
    /// </summary>
    private IUserContainer m_UserContainer;
    /// <summary>
    /// Built around m_UserContainer in InitializeComponent and used by AddNew to create each new
    /// user.
    /// </summary>
    private Interfaces.IOpcUaUserFactory m_OpcUaUserFactory = null;
    private MultiLanguageString m_NameToolTipText = null;
    private MultiLanguageString m_PasswordToolTipText = null;
    /// <summary>
    /// Created in InitializeToolTipMessages together with m_ErrorProvider; both are disposed in
    /// Dispose.
    /// </summary>
    private ITipInfoProvider m_TipInfoProvider;
    private ErrorProvider m_ErrorProvider;
    #endregion

    #region SubView implementation
    /// <summary>
    /// ReadOnly flag. Define as supported property in the xdd.
    /// </summary>    
    protected bool IsReadOnlyControl
    {
      get { return m_IsReadOnlyControl; }
      set 
      {
        m_IsReadOnlyControl = value;        
      }
    }
    #endregion

    #region Private

    /// <summary>
    /// Gets the view working context.
    /// </summary>
    /// <value>The view working context.</value>
    private IWorkingContext ViewWorkingContext
    {
      get
      {
        return m_ViewWorkingContext;
      }
    }

    /// <summary>
    /// Gets the config object.
    /// </summary>
    /// <value>The config object.</value>
    private Basics.Basics.IConfigBase OpcUaConfigObject
    {
      get
      {
        return m_OpcUaConfigObject;
      }
    }

    /// <summary>
    /// Property to get command routing.
    /// </summary>
    private ICommandRouter CommandRouter
    {
      get
      {
        if (null == m_CommandRouter)
        {          
          // Loaded on first access and cached. If the loaded object is not an ICommandRouter, the
          // field stays null and the load is tried again on the next access. This needs
          // m_ViewWorkingContext to be set.
          m_CommandRouter = ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as ICommandRouter;
        }

        return m_CommandRouter;
      }
    }
    #endregion

    /// <summary>
    /// Gets a value indicating whether the config object and the control are read only.
    /// </summary>
    internal bool IsReadOnly
    {
      get
      {
        // True only when all three hold: a config object exists, it reports read-only, and the
        // control was flagged read-only. For example, a read-only config with ReadOnly "false"
        // gives false, so InitializeComponent leaves the grid enabled.
        return null != OpcUaConfigObject && OpcUaConfigObject.IsReadOnly() && IsReadOnlyControl;
      }
    }

    /// <summary>
    /// Initializes the specified property adapters.
    /// </summary>
    /// <param name="propertyAdapters">The property adapters.</param>
    /// <param name="parameters">The parameters.</param>
    public void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters)
    {
      // Without parameters no field is set and InitializeComponent never runs, so the grid and the
      // container are never created.
      if (null == parameters)
      {
        return;
      }

      m_OpcUaConfigObject = parameters["ConfigObject"] as Basics.Basics.IConfigBase;      
      m_ViewWorkingContext = parameters["WorkingContext"] as IWorkingContext;
      // The entry is converted through ToString, so either a bool or text such as "True" is
      // accepted.
      Boolean.TryParse(parameters["ReadOnly"].ToString(), out m_IsReadOnlyControl);
      m_PropertyAdapters = propertyAdapters;

      // InitializeComponent reads the working context, config object and adapters assigned above,
      // so it must come after them. RegisterCommandTarget follows because CommandRouter loads
      // through the working context.
      InitializeComponent();
      RegisterCommandTarget();

      // Only the first adapter named "OpcUaEnablePasswordAuthentication" is used, since the loop
      // breaks after it. Its result overrides the enabled state that InitializeComponent set.
      foreach (IPropertyAdapter propertyAdapter in m_PropertyAdapters)
      {
		if (propertyAdapter.PropertyName.Equals("OpcUaEnablePasswordAuthentication"))
		{
          // A config object that is not offline disables the grid whatever the checkbox says.
          // Otherwise, including when there is no config object, the grid is enabled only when the
          // box is checked and the control is not read-only. For example, offline, checked and
          // ReadOnly false gives enabled.
          if (null != m_OpcUaConfigObject && !SecurityHelper.IsModeOffline(m_OpcUaConfigObject))
            m_BrowsableGrid.Enabled = false;
          else
		    m_BrowsableGrid.Enabled = ((bool)propertyAdapter.PropertyValue && !IsReadOnlyControl);
          // Kept so that Events_ObjectChanged can read the current checkbox value and Dispose can
          // unsubscribe.
          m_EnablePasswordAuthenticationAdapter = propertyAdapter;
          m_EnablePasswordAuthenticationAdapter.PropertyChanged += EnablePasswordAuthenticationCheckboxChanged;
          break;
        }      
      }

      if (null != m_OpcUaConfigObject)
      {
        // Lets the grid follow later changes of the config object's offline mode.
        m_OpcUaConfigObject.Events.ObjectChanged += Events_ObjectChanged;
      }
    }

    void Events_ObjectChanged(object sender, Basics.Basics.ConfigObjectEventArgs e)
    {
      // Acts only while password authentication is checked, and then enables the grid exactly when
      // the changed object is offline; the read-only flag is not consulted here. While the box is
      // unchecked, the grid keeps the state the checkbox handler gave it.
      if (null != m_BrowsableGrid && null != m_EnablePasswordAuthenticationAdapter && ((bool)m_EnablePasswordAuthenticationAdapter.PropertyValue))
      {
        m_BrowsableGrid.Enabled = SecurityHelper.IsModeOffline(e.ConfigObject);
      }
    }

    /// <summary>
    /// Access password grid.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void EnablePasswordAuthenticationCheckboxChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      // The sender is the adapter that raised PropertyChanged. When the sender is not an adapter
      // or the grid is not built, nothing changes.
      IPropertyAdapter propertyAdapter = sender as IPropertyAdapter;

      if (null != propertyAdapter && null != m_BrowsableGrid)
      {        
        // As in Initialize, the grid is enabled only offline, when the checkbox is set and the
        // control is not read-only.
        m_BrowsableGrid.Enabled = ((bool)propertyAdapter.PropertyValue) && !IsReadOnlyControl &&
          (null == m_OpcUaConfigObject || SecurityHelper.IsModeOffline(m_OpcUaConfigObject));  
      }      
    }

    #region IServiceProvider implementation
    /// <summary>Retrieves the service object for the specified type.</summary>
    /// <returns>A service object of type <paramref name="type" />.-or- null if there is no service object of type<paramref name="type" />.</returns>
    /// <param name="serviceType">An object that specifies the type of service object to get. </param>
    object IServiceProvider.GetService(Type serviceType)
    {
      // Answers four service types and returns null for any other.
      if (serviceType == typeof(IWorkingContext))
      {
        return m_ViewWorkingContext;
      }
      else if (serviceType == typeof(IPersistSubView) || serviceType == typeof(IViewSessionState))
      {
        // The container is created once, on the first request, and then reused. Its session-state
        // provider wraps the grid that exists at that moment.
        if (null == m_ServiceContainer)
        {
          m_ServiceContainer = new ServiceContainer();
          m_ServiceContainer.AddService(typeof(IViewSessionState), new OpcUaServerCertificate.CertificateGrid.CertificateGridViewSessionStateProvider(m_BrowsableGrid));          
        }

        return m_ServiceContainer.GetService(serviceType);
      }
      else if (serviceType == typeof(ICommandTarget))
      {
        if (null == m_ControlCommandMediator)
        {
          // Created once on first request and reused; Dispose disposes it.
          m_ControlCommandMediator = new ControlCommandMediator(this, m_ViewWorkingContext, this);
        }

        return m_ControlCommandMediator;
      }
      else if (serviceType == typeof(ILocalSelectionProvider))
      {
        // A new selection provider is built on every request, and it is null while there is no
        // grid.
        return GetGridSelectionProvider();
      }

      return null;
    }
    #endregion

    #region ICommandTarget implementation

    /// <summary>
    /// Determines whether the specified command is responsible.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>
    /// if command responsible return true else false.
    /// </returns>
    public bool IsResponsible(ICommand command)
    {
      // A null command is never claimed.
      if (null == command)
      {
        return false;
      }

      // The two commands of this control are always claimed. Common.Delete is claimed only while
      // the grid has an active control, and the null-conditional access turns a missing grid into
      // false.
      if (command.CommandID.Equals("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.AddNew") || command.CommandID.Equals("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Delete") || 
        (command.CommandID.Equals("Common.Delete") && null != m_BrowsableGrid?.ActiveControl))
      {
        return true;
      }

        return false;
    }

    /// <summary>
    /// Updates the command UI.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="updateUi">The update UI.</param>
    /// <returns>
    /// Returns true if canUpdateUiState is allowed; false even (e.g. wrong initialization).
    /// </returns>
    public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
    {
      if (null == command || null == updateUi)
      {
        return false;
      }
      
        // Each of the three commands is reported as enabled whenever it is asked about. Returning
        // false tells the caller that this target does not update the command.
        if (command.CommandID.Equals("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.AddNew") || command.CommandID.Equals("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Delete") ||
            command.CommandID.Equals("Common.Delete"))
        {
          updateUi.Enabled = true;
          return true;
        }
        else
        {
          return false;
        }
      
    }

    /// <summary>
    /// Executes the specified command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>
    /// The command result.
    /// </returns>
    public CommandResult Execute(ICommand command)
    {
      // The result stays OK for any non-null command, recognised or not, because the result of
      // ExecuteCommand is not passed on.
      CommandResult result = new CommandResult(CommandReturnCodes.OK, null);

      if (null == command)
      {
        result.ReturnCode = CommandReturnCodes.Unsuccessful;
        return result;
      }

        if (command.CommandID.Equals("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.AddNew") || command.CommandID.Equals("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Delete") || 
          command.CommandID.Equals("Common.Delete"))
        {
          ExecuteCommand(command);
        }

        return result;      
    }

    /// <summary>
    /// Gets the undo behavior.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>
    /// The Target undo behavior.
    /// </returns>
    public TargetUndoBehavior GetUndoBehavior(ICommand command)
    {
      // The same undo behavior is returned for every command.
      return TargetUndoBehavior.OneOrMoreUndoFrames;
    }
    
    /// <summary>
    /// Creates the macro.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>
    /// The command.
    /// </returns>
    public string CreateMacro(ICommand command)
    {
      return string.Empty;
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="simpleDescription">The simple description.</param>
    /// <param name="detailedDescription">The detailed description.</param>
    /// <param name="tooltipText">The tooltip text.</param>
    public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
      simpleDescription = new MultiLanguageString(String.Empty);
      detailedDescription = new MultiLanguageString(String.Empty);
      tooltipText = new MultiLanguageString(String.Empty);

      if (null == command)
      {
        return;
      }

      if (command.CommandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.AddNew")
      {
        // Only simpleDescription gets text; the detailed description and tooltip stay empty. The
        // resource text is resolved to a string and assigned back to a MultiLanguageString.
        simpleDescription = new MultiLanguageString("OpcUaUm_AddNew", typeof(OpcUaUmResources)).ToString();
      }

      if (command.CommandID == "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Delete" || command.CommandID == "Common.Delete")
      {
        simpleDescription = new MultiLanguageString("OpcUaUm_Delete", typeof(OpcUaUmResources)).ToString();
      }

    }
    #endregion

    #region ISubView implementation

    /// <summary>Gets the control for this ISubView.</summary>
    /// <returns>The new ISubView control.</returns>
    public System.Windows.Forms.Control Control { get { return this; } }

    /// <summary>Gets the ISubView's instance name used to specify working context. This is initialized to same value as <see cref="SubView.Id" /> during control startup. For additional ISubView instances it can be a user specified unique name.</summary>
    /// <returns>The ISubView's instance name.</returns>
    public string InstanceName { get { return "UserManagementSubViewId"; } }

    /// <summary>Gets the Id of this ISubView. It can be used to instantiate several ISubView implementations for one metatype.</summary>
    /// <returns>The Id of the ISubView.</returns>
    public string Id { get { return "UserManagementSubViewId"; } }
    #endregion

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="cmd">The command.</param>
    /// <returns>
    /// The command result.
    /// </returns>
    private CommandResult ExecuteCommand(ICommand cmd)
    {
      // The grid is handed back as the return value.
      CommandResult result = new CommandResult(CommandReturnCodes.OK) 
      {
        ReturnValue = m_BrowsableGrid, 
        ReturnCode = CommandReturnCodes.OK
      };

      switch (cmd.CommandID)
      {
        case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.AddNew":
          // The factory creates the user and the container stores it. The grid rows are brought in
          // step by OnOpcUaUsersUpdated when the container raises OpcUaUsersUpdated.
          IOpcUaUser opcUaUser = m_OpcUaUserFactory.Create();
          m_UserContainer.CreateUser(opcUaUser);
          break;
        case "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Delete":
        case "Common.Delete":
          // A fresh browser and selection provider, with the same browser id that
          // InitializeComponent uses, are built for each delete to read the grid's current
          // selection.
          IGenericBrowser browser = (IGenericBrowser)ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");
          browser.InitBrowser("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagementGridBrowser");
          GridSupportCreatorProvider gridSupportProvider =
            new GridSupportCreatorProvider(browser, m_RootBrowsable, ViewWorkingContext)
            {
              SelectionProvider = new Automation.FrameApplication.BrowsableGridSupport.GridSelectionProvider(m_BrowsableGrid)
            };
          LocalSelectionProvider gridSelectionProvider = (LocalSelectionProvider)gridSupportProvider.SelectionProvider;          
          // Selected components that are not UserBrowsable are dropped.
          IList<UserBrowsable> selectedRows = gridSelectionProvider.GetSelectedComponents().OfType<UserBrowsable>().ToList();
          if (null == selectedRows || selectedRows.Count == 0)
          {
            // An empty selection returns before the empty-password validation runs.
            return result;
          }
          
          ExecuteDeleteUsers(selectedRows);
          break;
      }

      // Runs after an add or a delete, so a newly added user whose IsEmptyPw is true is marked at
      // once.
      ValidateIsPasswordEmpty();

      return result;
    }

    private void ExecuteDeleteUsers(IList<UserBrowsable> selectedRows)
    {
      foreach (UserBrowsable user in selectedRows)
      {
        // Each selected row is removed from the container through its UserBrowsable.
        m_UserContainer.Remove(user);
      }
    }

    /// <summary>
    /// Register command Target class.
    /// </summary>
    private void RegisterCommandTarget()
    {
      // If the router cannot be loaded, no commands are routed to this control.
      if (null != CommandRouter)
      {
        // Registered at view level for the three command ids; Dispose unregisters it.
        CommandRouter.RegisterCommandTarget(CommandRoutingLevel.View, this,
        new[]
        {
          "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.AddNew",
          "Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Delete",
          "Common.Delete"
        }
        );
      }
    }

    /// <summary>
    /// validation to check if password is empty.
    /// </summary>
    private void ValidateIsPasswordEmpty()
    {
      // Error markers are only set here and never removed, and only users whose IsEmptyPw is true
      // are touched.
      foreach(IOpcUaUser user in m_UserContainer)
      {
        if(user.IsEmptyPw)
        {
          IBrowsable browsable = user as IBrowsable;
          // The cell is looked up by the "Password" column and the user's browsable; users without
          // that cell or without an editor are skipped.
          Cell cell = m_BrowsableGrid.Body.Cells["Password", browsable];
          if (cell != null && cell.Editor != null)
          {
            IErrorInfo errorInfo = new RolloutInfo(OpcUaUmResources.MsgErrorPasswordNotEntered, ErrorState.Error);
            // The reference cell moves to each flagged cell in turn, so with several flagged users
            // the last one stays as reference.
            m_BrowsableGrid.Body.ReferenceCell = cell;
            cell.Editor.ErrorInfo = errorInfo;
          }
        }
      }
    }

    /// <summary>
    /// Get selection provider for the grid.
    /// </summary>
    /// <returns></returns>
    private ILocalSelectionProvider GetGridSelectionProvider()
    {
      // Returns null before InitializeComponent has built the grid or after Dispose has cleared
      // it.
      if (null == m_BrowsableGrid)
      {
        return null;
      }

      IGenericBrowser browser = (IGenericBrowser)ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");
      browser.InitBrowser("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagementGridBrowser");
      return new GridSupportCreatorProvider(browser, m_RootBrowsable, ViewWorkingContext)
      {
        SelectionProvider = new Automation.FrameApplication.BrowsableGridSupport.GridSelectionProvider(m_BrowsableGrid)
      }.SelectionProvider;
    }

    /// <summary>
    /// After either kind of body rebuild, the empty-password markers are set again on the current
    /// cells.
    /// </summary>
    void BodyHorizontallyRebuiltEvent(object sender, EventArgs e)
    {
      ValidateIsPasswordEmpty();
    }

    void BodyVerticallyRebuiltEvent(object sender, EventArgs e)
    {
      ValidateIsPasswordEmpty();
    }

    /// <summary>
    /// Click event on grid.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSelect(object sender, SelectEventArgs e)
    {
      // Every user's name is checked on any selection, not just the selected rows. The checks run
      // in order: empty, too long, special characters. Only the first failing check sets an error,
      // and a valid name leaves the cell unchanged.
      foreach (IOpcUaUser user in m_UserContainer)
      {
        IBrowsable browsable = user as IBrowsable;
        Cell userNameCell = m_BrowsableGrid.Body.Cells["Name", browsable];
        if (userNameCell != null && userNameCell.CellData != null)
        {
          //Note: Why not use the string version of the PropertyAdapter.PropertyValue? Empty string is represented as null.
          string userName = userNameCell.CellData.Content.PropertyAdapter.PropertyValue.ToString();
          if (String.IsNullOrEmpty(userName))
          {
            userNameCell.Editor.ErrorInfo = GetErrorInfo(OpcUaUmResources.UserName_EmptyError);
          }
          else if (PolicyCheck.IsUserNameLengthExceeds(userName))
          {
            userNameCell.Editor.ErrorInfo = GetErrorInfo(OpcUaUmResources.UserName_Error);
          }
          else if (PolicyCheck.IsUserNameContainsSpecialCharacters(userName))
          {
            userNameCell.Editor.ErrorInfo = GetErrorInfo(OpcUaUmResources.UserName_SpecialCharactersError);
          }
        }
      }
    }

    /// <summary>
    /// Wraps the text as an error-state RolloutInfo for a cell editor.
    /// </summary>
    private IErrorInfo GetErrorInfo(string errorText)
    {
      return new RolloutInfo(errorText, ErrorState.Error);
    }

    /// <summary>
    /// To update on the opc ua users updation
    /// </summary>
    private void OnOpcUaUsersUpdated()
    {      
      // Only the counts are compared. Equal counts do nothing even if names differ, more rows than
      // users deletes rows, and fewer adds them. For example, 3 rows and 2 users calls
      // DeleteUserUpdate.
      if(null != m_RootBrowsable)
      {
        if(m_RootBrowsable.ChildBrowsables.Count == m_UserContainer.Count)
        {
          return;
        }
        else if(m_RootBrowsable.ChildBrowsables.Count > m_UserContainer.Count)
        {
          DeleteUserUpdate();
        }
        else
        {
          AddUserUpdate();
        }
      }
    }

    /// <summary>
    /// To add the user on user updation
    /// </summary>
    private void AddUserUpdate()
    {
      // Users are matched to rows by Name. The flag is set when any row has the same name, so only
      // users with no matching row are added. Each row is cast to UserBrowsable.
      foreach(IUser user in m_UserContainer)
      {
        bool isNewUser = false;
        foreach (var userBrowsable in m_RootBrowsable.ChildBrowsables)
        {
          if((userBrowsable as UserBrowsable).Name.Equals(user.Name))
          {
            isNewUser = true;
          }
        }

        if (!isNewUser)
        {
          m_RootBrowsable.ChildBrowsables.Add(user as IBrowsable);
        }
      }
    }

    /// <summary>
    /// To delete the user on user updation
    /// </summary>
    private void DeleteUserUpdate()
    {
      // Rows without a matching user are collected first and removed afterwards, so
      // ChildBrowsables is not changed while it is being enumerated.
      IList<IBrowsable> browsables = new List<IBrowsable>();
      bool isNewUser = false;
      foreach (IBrowsable userBrowsable in m_RootBrowsable.ChildBrowsables)
      {
        foreach(IUser user in m_UserContainer)
        {
          if ((userBrowsable as UserBrowsable).Name.Equals(user.Name))
          {       
            isNewUser = true;
            break;
          }
        }

        if (!isNewUser)
        {
          browsables.Add(userBrowsable);
        }

        // The flag is reset before the next row is checked.
        isNewUser = false;
      }

      foreach(IBrowsable browsable in browsables)
      {
        m_RootBrowsable.ChildBrowsables.Remove(browsable);
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The grid events are unhooked before the grid is disposed, so no handler runs on a disposed
      // grid.
      if (disposing)
      {
        if (null != m_BrowsableGrid)
        {
          m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest -= OnToolTipRequest;
          m_BrowsableGrid.Body.VerticallyRebuiltEvent -= BodyVerticallyRebuiltEvent;
          m_BrowsableGrid.Body.HorizontallyRebuiltEvent -= BodyHorizontallyRebuiltEvent;
          m_BrowsableGrid.Body.SelectionManager.Select -= OnSelect;
          m_BrowsableGrid.Dispose();
          m_BrowsableGrid = null;
        }

        if(m_RootBrowsable != null)
        {
          m_RootBrowsable = null;
        }

        if (null != m_EnablePasswordAuthenticationAdapter)
        {
          m_EnablePasswordAuthenticationAdapter.PropertyChanged -= EnablePasswordAuthenticationCheckboxChanged;
          m_EnablePasswordAuthenticationAdapter = null;
        }

        m_PropertyAdapters = null;

        if (null != m_ControlCommandMediator)
        {
          m_ControlCommandMediator.Dispose();
          m_ControlCommandMediator = null;
        }

        if (null != m_OpcUaConfigObject)
        {
          m_OpcUaConfigObject.Events.ObjectChanged -= Events_ObjectChanged;
          m_OpcUaConfigObject = null;
        }

        if (null != m_ErrorProvider)
        {
          m_ErrorProvider.Dispose();
          m_ErrorProvider = null;
        }

        if (null != m_TipInfoProvider)
        {
          m_TipInfoProvider.Dispose();
          m_TipInfoProvider = null;
        }

        // The container is only unsubscribed here; it is neither disposed nor set to null.
        if(m_UserContainer != null)
        {
          m_UserContainer.OpcUaUsersUpdated -= OnOpcUaUsersUpdated;
        }

        m_NameToolTipText = null;
        m_PasswordToolTipText = null;
        m_ServiceContainer = null;

        // Skipped if the working context was never set, because CommandRouter loads the router
        // lazily through it.
        if (null != ViewWorkingContext && null != CommandRouter)
        {
          // Undoes the registration done in RegisterCommandTarget.
          CommandRouter.UnregisterCommandTarget(this);
        }
      }

      // The base class disposes in both cases, after the managed cleanup above.
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      IGenericBrowser browser = (IGenericBrowser)ViewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.GenericBrowser");
      browser.InitBrowser("Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagementGridBrowser");
      m_UserContainer = new UserContainer();
      m_OpcUaUserFactory = new UserBrowsableOpcUaUserFactory(m_UserContainer, ViewWorkingContext);

      foreach (IPropertyAdapter propertyAdapter in m_PropertyAdapters)
      {
        if (propertyAdapter.PropertyName.Equals("OpcUaUserContainer"))
        {
          m_UserContainer.InitializeContainer(OpcUaConfigObject, propertyAdapter, m_OpcUaUserFactory);
          m_UserContainer.OpcUaUsersUpdated += OnOpcUaUsersUpdated;
          break;
        }
      }

      m_RootBrowsable = new UserBrowsable(m_UserContainer, ViewWorkingContext);

      foreach (IBrowsable user in m_UserContainer)
      {
        m_RootBrowsable.ChildBrowsables.Add(user);
      }

      GridSupportCreatorProvider gridSupportProvider = new GridSupportCreatorProvider(browser, m_RootBrowsable, m_ViewWorkingContext);
      m_BrowsableGrid = BrowsableGridCreator.CreateGrid(ViewWorkingContext, gridSupportProvider, Supports.CommonCommands | Supports.ProductLayoutCorrected);
      gridSupportProvider.SelectionProvider = new Automation.FrameApplication.BrowsableGridSupport.GridSelectionProvider(m_BrowsableGrid);

      SuspendLayout();
      
      InitializeToolTipMessages();
      m_BrowsableGrid.Body.GridLayout.HorizontalSeparatorsVisible = true;
      m_BrowsableGrid.Body.GridLayout.VerticalSeparatorsVisible = true;
      m_BrowsableGrid.Body.DisplayIndentations = false;
      m_BrowsableGrid.RowHeader.RowHeaderVisible = true;
      m_BrowsableGrid.Location = new System.Drawing.Point(0, 20);
      m_BrowsableGrid.Size = new System.Drawing.Size(650, 250);
      m_BrowsableGrid.Dock = System.Windows.Forms.DockStyle.None;
      m_BrowsableGrid.Enabled = !IsReadOnly;
      m_BrowsableGrid.ColumnHeader.AllowColumnResize = true;
      m_BrowsableGrid.Body.GridLayout.VerticalSeparatorsVisible = true;
      m_BrowsableGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += OnToolTipRequest;
      m_BrowsableGrid.Body.VerticallyRebuiltEvent += BodyVerticallyRebuiltEvent;
      m_BrowsableGrid.Body.HorizontallyRebuiltEvent += BodyHorizontallyRebuiltEvent;
      m_BrowsableGrid.Body.SelectionManager.Select += OnSelect;

      DpiAwarenessHelper.ApplyAutoScaleMode(this);

      DpiAwarenessHelper.ApplyAutoScaleDimension(this);

      Controls.Add(m_BrowsableGrid);
      
      ResumeLayout(false);
      ValidateIsPasswordEmpty();
    }

    /// <summary>
    /// For columns other than Name and Password, the tip stays empty and both values are set from
    /// the empty ToolTipInfo.
    /// </summary>
    private void OnToolTipRequest(object sender, GridToolTipInfoEventArgs args)
    {
      ToolTipInfo tInfo = new ToolTipInfo();
      string columnIdentifier = args.Cell.ColumnIdentifier;
      if (String.Compare(columnIdentifier, "Name", StringComparison.Ordinal) == 0)
      {
        DisplayToolTip(tInfo, m_NameToolTipText, 1116542);
      }
      else if (String.Compare(columnIdentifier, "Password", StringComparison.Ordinal) == 0)
      {
        DisplayToolTip(tInfo, m_PasswordToolTipText, 1116543);
      }
      args.ToolTipText = tInfo.ToolTipStandardText;
      args.FixedFormattedTipInfo = tInfo.CascadedTipInfo;
    }


    private void DisplayToolTip(ToolTipInfo toolTip, MultiLanguageString toolTipText, int helpId)
    {
      // A null ToolTipInfo leaves nothing to fill.
      if (toolTip == null) return;

      toolTip.ToolTipStandardText = toolTipText;
      TipInfo tipInfo = null;
      // The column's help id is formatted into the topic key passed to TryResolve. The resolved
      // tip, which may be null, becomes the cascaded tip.
      m_TipInfoProvider.TryResolve(string.Format("oh-hlp:CTHWC/{0}", helpId), null, out tipInfo);
      toolTip.CascadedTipInfo = tipInfo;
    }


    /// <summary>
    /// Initializes information for Tool-tips
    /// </summary>
    private void InitializeToolTipMessages()
    {
      // Must run before the tooltip handler is hooked, because DisplayToolTip uses
      // m_TipInfoProvider; InitializeComponent calls this first.
      m_TipInfoProvider = TipInfoProviderFactory.Create();
      m_ErrorProvider = new ErrorProvider();
      // Registers the error provider for this control; Dispose disposes it.
      ErrorProvider.RegisterErrorProvider(this, m_ErrorProvider);

      // Column headers
      m_NameToolTipText = new MultiLanguageString("Column_UserName", typeof(OpcUaUmResources));
      // Header tips come from resource keys and are resolved when the tooltip is shown.
      m_PasswordToolTipText = new MultiLanguageString("Column_Password", typeof(OpcUaUmResources));
    }
    #endregion
  }
}
