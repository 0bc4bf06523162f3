/*
 * Acts as a command target and DLC for technological objects. It claims a fixed set of command
 * IDs, decides when their UI entries are enabled, and carries them out in one of three ways: it
 * shows the dialog for adding a new technological object, opens a data-block editor through the
 * editor starter, or forwards to the command that the technological service names for the selected
 * object. Attach must run first, because the working context it stores is used to load every
 * service here and to create the feedback context for messages. Each command object is resolved to
 * a core object, either directly or through its service provider, before it is checked. GetService
 * supplies only an access-control mapping provider.
 */
#region << Usings >>

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.Interfaces.ConstrainedLib;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Windows.Forms;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Application;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Reflection;
using Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Model.Blocks;
using System.Linq;
using CommandUIUpdate = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.CommandUIUpdate;

#endregion << Usings >>

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
  /// <summary>
  /// This is the implementation of the DLC interface.
  /// </summary>
  public class CommandTarget : ICommandTarget, IDlc, IServiceProvider
  {
    #region Private attributes

    /// <summary>
    /// Set by Attach. Every service lookup in this class goes through it, so Attach must run before
    /// any command is executed or its UI is updated.
    /// </summary>
    IWorkingContext m_WorkingContext = null;
    /// <summary>
    /// Created from the working context in Attach and null-checked before each use, so messages are
    /// dropped when it is absent.
    /// </summary>
    private IFeedbackContext m_FeedbackContext;
    /// <summary>
    /// Filled lazily by the TechnologicalService property, so read it through that property rather
    /// than directly.
    /// </summary>
    private ITechnologicalService m_TechnologicalService;
    /// <summary>
    /// Filled lazily by AddNewToInPortalViewHandler, which gets the AddNewToInPortalView command
    /// for both the responsibility check and the UI update.
    /// </summary>
    private AddNewToInPortalView m_AddNewToInPortalViewHandler;

    #region << Commands >>

    /// <summary>
    /// Handled only by the AddNewToInPortalView helper, never by the switch in Execute.
    /// </summary>
    private const string CmdAddNewToInPortalView = "IECPL.TechnologicalObject.AddNewToInPortalView";

    /// <summary>
    /// This ID, its context variant and Application.CreateNewObject share one code path in both
    /// Execute and UpdateCommandUI.
    /// </summary>
    private const string CmdAddNewObjectDialog = "IECPL.TechnologicalObject.AddNewObjectDialog";

    /// <summary>
    /// Generic edit command. IsResponsible claims it only when GenericBrowser.ID equals
    /// TechnologyPortal, and Execute opens the DB editor for it only when the ToInterface argument
    /// is true.
    /// </summary>
    private const string CmdEditObject = "Application.EditObject";
    /// <summary>
    /// Always claimed. It always opens the DB editor and is exempt from the project-state gate in
    /// UpdateCommandUI.
    /// </summary>
    private const string CmdIecplEditObject = "IECPL.TechnologicalObject.EditObject";

    private const string CmdAddNewObjectDialogContext = "IECPL.TechnologicalObject.AddNewObjectDialogContext";

    private const string CmdCreateNewObject = "Application.CreateNewObject";

    #endregion << Commands >>
    #endregion << Private attributes >>

    #region << Private properties >>

    private AddNewToInPortalView AddNewToInPortalViewHandler
    {
      get
      {
        // Created on first use and then reused for the life of this target.
        if (m_AddNewToInPortalViewHandler == null)
        {
          m_AddNewToInPortalViewHandler = new AddNewToInPortalView();
        }
        return m_AddNewToInPortalViewHandler;
      }
    }

    private ITechnologicalService TechnologicalService
    {
      get
      {
        if (m_TechnologicalService == null)
        {
          // Loaded by DLC name on first access. The as-cast leaves the field null if the DLC is
          // not an ITechnologicalService, and in that case the load is tried again on the next
          // access.
          m_TechnologicalService = m_WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.TechnologicalService.TechnologicalService")
            as ITechnologicalService;
        }
        return m_TechnologicalService;
      }
    }

    #endregion << Private properties >>

    #region << ICommandTarget interface implementation >>

    #region << Action >>

    /// <summary>
    /// Executes the specified <see cref="Siemens.Automation.CommonServices.ICommand"/> object.
    /// </summary>
    /// <param name="command"><see cref="Siemens.Automation.CommonServices.ICommand"/> object.</param>      
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">command<![CDATA[]]>may not be null reference.</exception>
    public CommandResult Execute(ICommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command", "The parameter command is set to NULL reference.");
      }

      // return back if is in ReadonlyProject-State
      if (!ProjectStateHelper.IsCommandInReadonlyProject(command) && !ShouldOpenDBEditor(command))
      {
        // Reached when the project-state helper returns false and the command is not one of the
        // two editor-opening forms. Editor-opening commands go on regardless of the helper.
        return new CommandResult(CommandReturnCodes.NotHandled);
      }

      #region << Initialize >>

      // The default result is Handled, so a command with no objects counts as handled without
      // doing anything.
      CommandResult cmdRet = new CommandResult(CommandReturnCodes.Handled);
      if (command.CommandObjects == null || (command.CommandObjects != null && command.CommandObjects.Count == 0))
      {
        return cmdRet;
      }

      #endregion << Initialize >>

      #region << Execute command for all objects >>

      // Objects are resolved and handled in turn, and cmdRet is overwritten for each one. With
      // several objects, the result of the last resolvable object is returned; objects that
      // resolve to null are skipped and keep the previous result.
      ICoreObject selectedObject = null;
      for (int i = 0; i < command.CommandObjects.Count && cmdRet.ReturnCode != CommandReturnCodes.CommandDisabled; i++)
      {
        selectedObject = GetSelectedCoreObject(command, i);
        if (selectedObject != null)
        {
          cmdRet.ReturnCode = CommandReturnCodes.Handled;
          switch (command.CommandID)
          {
            #region << Execute Add New Object Command >>

            case CmdAddNewObjectDialog:
            case CmdAddNewObjectDialogContext:
            case CmdCreateNewObject:
              #region << Only one object allowed >>
              // Add-new works only on a single selection. With more objects it returns Handled
              // without showing anything.
              if (command.CommandObjects.Count != 1 || selectedObject == null)
              {
                return cmdRet;
              }
              #endregion

              #region << Return if target is no PLC >>

              // Targets whose environment is LocalB or RemoteB are refused with a feedback message
              // and NotHandled.
              VELVOTROInfo targetInfo = IecplUtilities.GetTargetInfo(selectedObject);
              if (targetInfo.Environment == TargetEnvironment.LocalB ||
                targetInfo.Environment == TargetEnvironment.RemoteB)
              {
                ShowFeedbackLogMessageDialog("BL_ADD_NEW_NOT_POSSIBLE", "BL_ADD_NEW_NOT_POSSIBLE_TITLE");
                cmdRet.ReturnCode = CommandReturnCodes.NotHandled;
                return cmdRet;
              }

              #endregion

              #region << Insert New TO only in programable DBs >>

              // The object's type must be able to link to the code-block data type in its own
              // context's meta model. If it cannot, the command ends as Handled without a dialog.
              if (!CanLinkTo(selectedObject, CodeBlockData.FullName))
              {
                return cmdRet;
              }

              #endregion
              System.Windows.Forms.DialogResult dlgResult;

              #region << Show Add New Object Dialog >>

              // The using block disposes the dialog on every path, including the early return when
              // Init fails.
              using (var dialog = new NewTODialog(m_WorkingContext, selectedObject))
              {
                string errorMsg = string.Empty;
                // Init reports through its return code and fills errorMsg. Any code other than OK
                // logs errorMsg to feedback, when feedback exists, and ends as Handled.
                if (dialog.Init(ref errorMsg) != NewToInfo.OK)
                {
                  if (m_FeedbackContext != null)
                  {
                    m_FeedbackContext.Log("PLTOSupportFeedback", errorMsg, DisplayStrategy.Message);
                  }
                  return cmdRet;
                }

                dlgResult = dialog.ShowDialog();

                // After the dialog closes this path never yields Handled: confirming gives
                // NotHandled and every other dialog result gives CommandCanceled.
                cmdRet.ReturnCode = (dlgResult == DialogResult.OK) ?
                  CommandReturnCodes.NotHandled : CommandReturnCodes.CommandCanceled;
              }
              #endregion
              break;
            #endregion << Execute Add New Object Command >>

            #region << Execute Iecpl Edit Object Command >>
            case CmdIecplEditObject:
              // OpenDBEditor works on the command's first direct core object, whatever object the
              // loop is currently on.
              cmdRet = OpenDBEditor(command);
              break;
            #endregion << Execute Iecpl Edit Object Command >>

            #region << Execute Edit Object Command >>
            case CmdEditObject:
              // Without a true ToInterface argument the command is forwarded to the portal-view
              // command that the technological service names. With it, the DB editor opens just as
              // for the IECPL edit command.
              if (!IsToInterfaceArgumentSet(command))
              {
                cmdRet = ExecuteOpenEditorCommand(selectedObject);
              }
              else
              {
                cmdRet = OpenDBEditor(command);
              }
              break;
            #endregion << Execute Edit Object Command >>
          }
        }
      }
      #endregion << Execute command for all objects >>

      return cmdRet;
    }

    /// <summary>
    /// Reads the ToInterface argument as a boolean flag. The flag sends Application.EditObject to
    /// the DB-editor path.
    /// </summary>
    private bool IsToInterfaceArgumentSet(ICommand command)
    {
      bool toInterface = false;
      command.Arguments.TryGetValue("ToInterface", out toInterface);

      return toInterface;
    }

    /// <summary>
    /// True for the IECPL edit command, and true for Application.EditObject only when ToInterface
    /// is true. Execute uses it to let these commands past the project-state check.
    /// </summary>
    private bool ShouldOpenDBEditor(ICommand command)
    {
      if (command.CommandID == CmdIecplEditObject
          ||
          (command.CommandID == CmdEditObject && IsToInterfaceArgumentSet(command)))
      {
        return true;
      }

      return false;
    }

    private Siemens.Automation.CommonServices.CommandResult OpenDBEditor(ICommand command)
    {
      // OfType keeps only objects that are ICoreObject themselves. Unlike GetSelectedCoreObject,
      // it does not find objects that expose a core object only as a service.
      var firstObject = command.CommandObjects.OfType<ICoreObject>().FirstOrDefault();
      var editorStarter = m_WorkingContext.DlcManager.LoadByDlcId<IEditorStarter>(BlockEditorFrameDlcIds.EditorStarter);

      // Handled only when both an object and an editor starter exist and OpenEditor reports
      // success. The trigger hands the original command ID and objects to the editor.
      if (firstObject != null && editorStarter != null &&
          editorStarter.OpenEditor(new OpenEditorContext(firstObject,
                    command.WorkingContext, command.Arguments,
                    new CommandEditorTrigger(command.CommandID, command.CommandObjects))))
      {
        return CommandResults.Handled();
      }

      return CommandResults.NotHandled();
    }

    #endregion << Action >>

    #region << Action Update UI >>

    /// <summary>
    /// Updates the UI of the specified <see cref="Siemens.Automation.CommonServices.ICommand"/> object.
    /// </summary>
    /// <param name="command"><see cref="Siemens.Automation.CommonServices.ICommand"/> object.</param>
    /// <param name="updateUI"></param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">command<![CDATA[]]>may not be null reference.</exception>
    public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command", "The parameter command is set to NULL reference.");
      }
      if (updateUI == null)
      {
        throw new ArgumentNullException("updateUI", "The parameter updateUI is set to NULL reference.");
      }

      // disabled if is in ReadonlyProject-State
      if (!ProjectStateHelper.IsCommandInReadonlyProject(command) && command.CommandID != CmdIecplEditObject)
      {
        // The IECPL edit command skips this gate. Every other command is shown disabled when the
        // project-state helper returns false.
        updateUI.Enabled = false;
        return true;
      }

      #region << Enabled if command is an programmable code block >>

      // Starts disabled, and each branch below may turn it on.
      updateUI.Enabled = false;

      #region << Check AddNewToInPortalView >>
      if (command.CommandID == CmdAddNewToInPortalView)
      {
        // The portal-view add command is decided entirely by its helper, before any object checks
        // run.
        return AddNewToInPortalViewHandler.UpdateCommandUI(command, updateUI);
      }
      #endregion
      if (command.CommandObjects == null || command.CommandObjects.Count == 0)
      {
        return true;
      }

      ICoreObject selectedObject = null;
      // Every object is checked in turn. An object that cannot be resolved ends the loop and
      // leaves Enabled at whatever earlier objects set.
      for (int i = 0; i < command.CommandObjects.Count; i++)
      {
        selectedObject = GetSelectedCoreObject(command, i);
        if (selectedObject == null)
        {
          return true;
        }
        switch (command.CommandID)
        {
          #region << Check Add New Object Command >>
          case CmdAddNewObjectDialog:
          case CmdAddNewObjectDialogContext:
          case CmdCreateNewObject:
            #region << Only one object allowed >>
            if (command.CommandObjects.Count != 1)
            {
              // A selection of more than one object keeps add-new disabled.
              return true;
            }
            #endregion
            break;
          #endregion << Check Add New Object Command >>

          case CmdEditObject:
          case CmdIecplEditObject:
            // For edit commands, Enabled is set for each object and the loop continues, so the
            // last object decides. The folder, view and online checks below do not apply to these
            // commands.
            updateUI.Enabled = CanDbEditorOpened(selectedObject);
            continue;

          default:
            // Commands not listed here keep Enabled false.
            continue;
        }
        #region << Insert new object only in ProView >>
        // Reached only by add-new commands with one object. A folder enables the entry when its
        // browsable type name ends in .TechnologicalParamFolder or
        // .TechnologicalParamFolder.Subfolder. Any other object needs a ViewId argument containing
        // PortalView, Portal.Device.Overview or ContextNavigator.
        if (selectedObject.GetObjectType().IsTypeOf(FolderData.FullName))
        {
          IBrowsable folderAsIBrowsable = selectedObject as IBrowsable;
          if (folderAsIBrowsable != null && (
            folderAsIBrowsable.GetBrowsableType().TypeName.EndsWith(
            ".TechnologicalParamFolder") ||
            folderAsIBrowsable.GetBrowsableType().TypeName.EndsWith(
            ".TechnologicalParamFolder.Subfolder")))
          {
            updateUI.Enabled = true;
          }
        }
        else if (Enumerable.Contains(command.Arguments.AllKeys, "ViewId"))
        {
          string viewId = command.Arguments["ViewId"].ToString();
          if (viewId.Contains("PortalView") || viewId.Contains("Portal.Device.Overview") || viewId.Contains("ContextNavigator"))
          {
            updateUI.Enabled = true;
          }
        }
        #endregion << Insert new object only in ProView >>

        #region << Disable action for objects of an online target >>
        if (updateUI.Enabled)
        {
          // An entry enabled above is disabled again when the object's target is online data. A
          // null target counts as not online because of the ?? false.
          if (selectedObject.GetTarget()?.IsTypeOf(OnlineObjectData.FullName) ?? false)
          {
            updateUI.Enabled = false;
          }
        }
        #endregion
      }
      #endregion << Enabled if command is an programmable code block >>

      // Every path in this method returns true, except the delegated AddNewToInPortalView check.
      return true;
    }

    #endregion << Action Update UI >>

    #region << Macro capabilities >>

    /// <summary>
    /// Command is not macro capable.
    /// </summary>
    /// <param name="command">Command.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">command<![CDATA[]]>may not be null reference.</exception>
    public string CreateMacro(ICommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command", "The parameter command is set to NULL reference.");
      }

      // No macro text is produced for any command.
      return null;
    }
    #endregion << Macro capabilities >>

    #region << UndoBehavior >>

    /// <summary>
    /// Gets the undo behavior of the specified command.
    /// </summary>
    /// <param name="command">Command for which the undo behavior should be determined.</param>
    /// <returns>
    /// Undo behavior of the specified command.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">command<![CDATA[]]>may not be null reference.</exception>
    public TargetUndoBehavior GetUndoBehavior(ICommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command", "The parameter command is set to NULL reference.");
      }

      // No undo behavior for any command.
      return TargetUndoBehavior.None;
    }

    #endregion << UndoBehavior >>

    #region << Responsability >>
    /// <summary>
    /// This target is responsible for the commands that add new technological objects and
    /// open their editors.
    /// </summary>
    /// <param name="cmd">Command identifier.</param>
    /// <returns>True if specified command is handled, false otherwise.</returns>
    /// <exception cref="System.ArgumentNullException">cmd<![CDATA[]]>may not be null reference.</exception>
    public bool IsResponsible(ICommand cmd)
    {
      if (cmd == null)
      {
        throw new ArgumentNullException("cmd", "The parameter cmd is set to NULL reference.");
      }

      switch (cmd.CommandID)
      {
        case CmdAddNewToInPortalView:
          // The portal-view add command is claimed only when its helper agrees.
          return AddNewToInPortalViewHandler.IsResponsible(cmd);

        case CmdAddNewObjectDialog:
        case CmdIecplEditObject:
        case CmdAddNewObjectDialogContext:
        case CmdCreateNewObject:
          return true;

        case CmdEditObject:
          {
            // Application.EditObject is claimed only from the browser whose GenericBrowser.ID is
            // TechnologyPortal. Without that key the switch breaks and the method returns false.
            if (Enumerable.Contains(cmd.Arguments.AllKeys, "GenericBrowser.ID"))
            {
              return (string)cmd.Arguments["GenericBrowser.ID"] == "TechnologyPortal";
            }
            break;
          }
        default:
          {
            return false;
          }
      }

      return false;
    }
    #endregion << Responsability >>

    #region << Get Description >>

    /// <summary>
    /// Gets localized description for command. Every translatable output parameter can be null, in which
    /// case UI should get information from command UI object.
    /// </summary>
    /// <param name="command"></param>
    /// <param name="simpleDescription"></param>
    /// <param name="detailedDescription"></param>
    /// <param name="tooltipText"></param>
    public void GetDescription(
      ICommand command,
      out MultiLanguageString simpleDescription,
      out MultiLanguageString detailedDescription,
      out MultiLanguageString tooltipText)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command", "The parameter command is set to NULL reference.");
      }

      if (command.CommandID == CmdAddNewObjectDialog ||
          command.CommandID == CmdEditObject ||
          command.CommandID == CmdIecplEditObject ||
          command.CommandID == CmdAddNewObjectDialogContext ||
          command.CommandID == CmdCreateNewObject)
      {
        // Set simple description only, because the other descriptions are not needed.
        if (!string.IsNullOrEmpty(NewTOControl.LastNewAddedToName))
        {
          // LastNewAddedToName is static state on NewTOControl. When it is set, the
          // NewTOAddedWithToName text takes it as its parameter; for example, a name such as
          // Axis_1 appears in the description. Otherwise the plain NewTOAdded text is used. Both
          // texts are looked up in this assembly's GlobalStringResources.
          simpleDescription = new MultiLanguageString(
            "NewTOAddedWithToName",
            Assembly.GetExecutingAssembly().GetName().Name,
            "Siemens.Welrator.PlcLanguages.TechnologicalService.Resources.GlobalStringResources",
            NewTOControl.LastNewAddedToName);
        }
        else
        {
          simpleDescription = new MultiLanguageString(
            "NewTOAdded",
            Assembly.GetExecutingAssembly().GetName().Name,
            "Siemens.Welrator.PlcLanguages.TechnologicalService.Resources.GlobalStringResources");
        }
      }
      else
      {
        // For any other command, the UI supplies the description.
        simpleDescription = null;
      }

      // UI will determine descriptions by its own.
      detailedDescription = null;
      tooltipText = null;
    }

    #endregion << Get Description >>

    #region << Service Providing >>
    /// <summary>
    /// Get the required service from this command target.
    /// </summary>
    /// <param name="serviceType">Service type which should be returned.</param>
    /// <returns></returns>
    public object GetService(Type serviceType)
    {
      // A new provider is created on each request. Every other service type yields null.
      if (serviceType == typeof(IAcpMappingProvider))
      {
        return new Umac.UmacAccessControlProvider();
      }
      return null;
    }
    #endregion

    #endregion << ICommandTarget interface implementation >>

    #region << IDlc interface implementation >>

    #region << Attach/Detach >>
    /// <summary>
    /// Gets working context reference.
    /// </summary>
    /// <value>The working context.</value>
    public IWorkingContext WorkingContext
    {
      get
      {
        return m_WorkingContext;
      }
    }

    /// <summary>
    /// Called after the associated <see cref="IDlcManager"/> instance has called the <see cref="INvDlc.Attach(Siemens.Automation.Basics.IDlcContext)"/> method 
    /// on each DLC instance.
    /// </summary>
    public void PostAttach()
    {
    }

    /// <summary>
    /// Attaches DLC instance to the working context. The attached DLC can use services provided from working context.
    /// </summary>
    /// <param name="workingContext">Specify a working context.</param>
    /// <returns>True if DLC is successfully attached to working context, false otherwise.</returns>
    /// <exception cref="System.ArgumentException">The specified working context is not valid.</exception>
    public bool Attach(IWorkingContext workingContext)
    {
      #region << m_WorkingContext >>
      // Stored without checks, and Attach returns true in every case.
      this.m_WorkingContext = workingContext;
      #endregion

      #region << m_FeedbackContext >>
      // Relies on the working context stored just above, so these two steps must stay in this
      // order.
      this.m_FeedbackContext = Helper.CreateFeedbackService(this.m_WorkingContext);
      #endregion

      return true;
    }
    /// <summary>
    /// Clones this DLC using the specified working context.
    /// </summary>
    /// <param name="workingContext">Working context.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentException">The specified working context is not valid.</exception>
    public IDlc Clone(IWorkingContext workingContext)
    {
      // No clone is produced for any working context.
      return null;
    }
    /// <summary>
    /// Called before the associated <see cref="IDlcManager"/> instance calls the <see cref="INvDlc.Detach()"/> method 
    /// on each DLC instance.
    /// </summary>
    public void PreDetach()
    {
    }

    /// <summary>
    /// All used service references will be deleted.
    /// </summary>
    public Automation.Basics.PreDetachResults CanUnload
    {
      get { return PreDetachResults.Ok; }
    }

    /// <summary>
    /// Detaches DLC instances from working context.
    /// </summary>
    public void Detach()
    {
    }

    /// <summary>
    /// Returns the type name of the DLC instance, ( i.e. what you normally expect to by System.Object.GetType().FullName ).
    /// </summary>
    public string ClassName
    {
      get { return null; }
    }
    #endregion << Attach/Detach >>
    #endregion << IDlc interface implementation >>

    #region << Privates >>

    /// <summary>
    /// Resolves a command object to a core object. An object that is a core object is used
    /// directly; otherwise it is asked for one through IServiceProvider, and any other object gives
    /// null. pos must be a valid index into CommandObjects.
    /// </summary>
    private ICoreObject GetSelectedCoreObject(ICommand cmd, int pos)
    {
      object commandObject = cmd.CommandObjects[pos];

      ICoreObject result = commandObject as ICoreObject;
      if (!(commandObject is ICoreObject))
      {
        IServiceProvider serviceProvider = commandObject as IServiceProvider;
        if (!(commandObject is IServiceProvider))
        {
          return null;
        }
        result = serviceProvider.GetService<ICoreObject>();
      }

      return result;
    }

    /// <summary>
    /// Checks the dependency objects within the same video context.
    /// </summary>
    /// <param name="parent">Check from</param>
    /// <param name="relatedTypename">To this type</param>
    /// <returns>true - dependency object exist within the same context</returns>
    private bool CanLinkTo(ICoreObject parent, string relatedTypename)
    {
      bool result = false;
      try
      {
        // The related type is looked up in the parent's own context meta model. A missing meta
        // model or an unknown type name gives false.
        IMetaInfo meta = parent.Context.Meta;
        if (meta != null)
        {
          IObjectTypeInfo relatedType = meta.GetObjectType(relatedTypename);

          if (relatedType != null)
          {
            return (parent.GetObjectType().CanLinkTo(relatedType));
          }
        }
      }
      catch
      {
        throw;
      }
      return result;
    }
    private static bool CanDbEditorOpened(ICoreObject coreObject)
    {
      // Subtypes outside the DB.TO.PID.Compact family can always be opened.
      string subtype = (coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes).Subtype;

      if (!subtype.StartsWith("DB.TO.PID.Compact"))
      {
        return true;
      }

      VELVOTROInfo targetInfo = IecplUtilities.GetTargetInfo(coreObject);

      // On a standard PLC, only the exact subtypes DB.TO.PID.Compact.Compact and
      // DB.TO.PID.Compact.3Step are blocked. For example, DB.TO.PID.Compact.3Step gives false on a
      // standard PLC and true in any other PLC scope.
      if (targetInfo.PlcScope == PlcScope.StandardPLC)
      {
        if (subtype.Equals("DB.TO.PID.Compact.Compact")
          || subtype.Equals("DB.TO.PID.Compact.3Step"))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Shows an error message in feedback context.
    /// </summary>
    /// <param name="logMessageID">Id of the message in interfaceStrings.xml localization file</param>
    /// <param name="titleID">Id of the title in interfaceStrings.xml localization file</param>
    /// <returns></returns>
    private IMessageCell ShowFeedbackLogMessageDialog(string logMessageID, string titleID = null)
    {
      IMessageCell newMessage = null;
      if (m_FeedbackContext != null)
      {
        // The current title is saved here and restored after logging, so the temporary title
        // applies only to this one message.
        MultiLanguageString title = m_FeedbackContext.TitleMultiLanguageString;
        if (titleID != null)
        {
          // The title ID is resolved against the FeedbackBlocklogic resources.
          m_FeedbackContext.SetTitle(titleID, typeof(FeedbackBlocklogic));
        }
        newMessage = m_FeedbackContext.Log("FeedbackBlocklogic",
                                           logMessageID, DisplayStrategy.Message);
        m_FeedbackContext.TitleMultiLanguageString = title;
      }
      return newMessage;
    }

    private CommandResult ExecuteOpenEditorCommand(ICoreObject coreObject)
    {
      // Handled is returned unchanged when the technological service names no command for the
      // object.
      CommandResult retVal = new CommandResult(CommandReturnCodes.Handled);
      string commandToExecute = TechnologicalService.GetPortalViewCommandId(coreObject);
      if (!string.IsNullOrEmpty(commandToExecute))
      {
        var commandProcessor = m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

        ICommand fwdCommand = commandProcessor.CreateCommand(commandToExecute);
        // The forwarded command carries only this object, and its target is cleared.
        fwdCommand.CommandObjects = new[] { coreObject };
        fwdCommand.CommandTarget = null;
        fwdCommand.CommandID = commandToExecute;
        // In project navigation, the navigator is expanded to the object before the forwarded
        // command runs.
        if (fwdCommand.WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.ProjectNavigation)
        {
          ExpandProjectNavigator(fwdCommand);
        }

        // Runs synchronously, so its result can be returned as this command's result.
        retVal = commandProcessor.Execute(fwdCommand, CommandProcessingStrategy.Synchronous).CommandResult;
      }
      return retVal;
    }

    /// <summary>
    /// Tries to expand the project navigator.
    /// </summary>
    /// <param name="cmd">The command with the navigator information.</param>
    private void ExpandProjectNavigator(ICommand cmd)
    {
      // Loads the platform command processor by DLC ID, whereas ExecuteOpenEditorCommand loads it
      // by name.
      ICommandProcessor commandProcessor = this.WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
      ICommand fwdCommand = commandProcessor.CreateCommand("Application.GotoNavigation", cmd.CommandObjects);
      CommandUIUpdate ui = new CommandUIUpdate();
      // GotoNavigation is executed only when its UI update reports it enabled; otherwise nothing
      // happens.
      commandProcessor.UpdateUI(ui, fwdCommand);
      if (ui.Enabled)
      {
        commandProcessor.Execute(fwdCommand);
      }
    }
    #endregion << Privates >>
  }
}
