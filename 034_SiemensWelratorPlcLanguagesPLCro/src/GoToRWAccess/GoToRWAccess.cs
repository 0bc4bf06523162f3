namespace Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess
{
  using System;
  using System.Collections.Generic;
  using System.Resources;
  using System.Windows.Forms;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.CrossReference;
  using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
  using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
  using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

  /// <summary>
  /// This Dlc adds RW-access functionality to the PLCrossRef plugin.
  /// The Dlc adds two commands:
  /// IECPL.GoToRWAccess (Fielddevices, IF-Block, IF-Instance, Global Data Block)
  ///   Opens another graph window for a found read- or write-access.
  /// IECPL.GoToRWAccessStack (Fielddevices, IF-Block, IF-Instance, Global Data Block)
  ///   Either
  ///   Opens the top graph window on the stack for a subsequent read- or write-access (like IECPL.GoToRWAccess).
  /// or 
  ///   Switches back to the source window ,if the window has been selected by the user before with IECPL.GoToRWAccess
  /// </summary>
  internal class GoToRWAccess : AbstractDlc, ICommandTarget
  {
    #region Members

    /// <summary>
    /// Both command IDs are compared by ordinal string equality in IsResponsible, UpdateCommandUI
    /// and Execute, so they must match the registered command names exactly.
    /// </summary>
    private const string s_GoToRWAccessId = "IECPL.GoToRWAccess";
    private const string s_GoToRWAccessStackId = "IECPL.GoToRWAccessStack";
    /// <summary>
    /// -1 means no selection yet. These are overwritten only by CheckOperandAndSetParameters, which
    /// Execute does not call, so Execute relies on values left by the last UpdateCommandUI.
    /// </summary>
    private int m_SelectedUId = -1;
    private int m_SelectedNetId = -1;
    private readonly IList<CrossRefLocation> m_ListOfXRefLocations = new List<CrossRefLocation>();
    private readonly IList<GoToXRefPair> m_XRefPair = new List<GoToXRefPair>();
    /// <summary>
    /// The location the user is jumping from. It is built only when CollectXRefData runs from
    /// Execute and is pushed before each jump so GoToRWAccessStack can return to it.
    /// </summary>
    private GoToXRefPair m_XRefPairStack;
    private CrossRefAccessKind m_SelectedAccessKind = CrossRefAccessKind.None;
    private bool m_ProgramStatusArgumentValue;
    private ResourceManager m_GoToRWAccessResourceManager;
    /// <summary>
    /// Holds the locations jumped from. Entries whose Referencer is null are discarded when popped,
    /// so a pop can drain several entries.
    /// </summary>
    private readonly Stack<GoToXRefPair> m_GoToStack = new Stack<GoToXRefPair>();

    /// <summary>
    /// The resource manager to access the resource
    /// </summary>
    private ResourceManager GoToRWAccessResourceManager
    {
      get
      {
        if (m_GoToRWAccessResourceManager == null)
        {
          // load resource lazy
          m_GoToRWAccessResourceManager = new ResourceManager(
            "Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess.RWAccessResource", GetType().Assembly);
        }

        return m_GoToRWAccessResourceManager;
      }
    }

    #endregion

    #region ICommandTarget Member

    /// <summary>
    /// This function returns always null.
    /// </summary>
    /// <param name="command">ICommand</param>
    /// <returns>Returns always null</returns>
    string ICommandTarget.CreateMacro(ICommand command)
    {
      return null;
    }

    /// <summary>
    /// Execute the GoToRWAccess or GoToRWAccessStack command.
    /// </summary>
    CommandResult ICommandTarget.Execute(ICommand command)
    {
      if (command != null)
      {
        if (command.CommandID == s_GoToRWAccessId) // IECPL.GoToRWAccess
        {
          ResetMembers();
          IIdent id = null;

          // Only the first command object is read here. UpdateCommandUI checks for exactly one,
          // but Execute does not repeat that check.
          if (!TryGetIdentFromCommandObject(command.CommandObjects[0] as IServiceProvider, out id))
          {
            return CommandResults.Handled();
          }

          // Access kind, NetId and UId come from the preceding UpdateCommandUI, so the list is
          // rebuilt with that selection and the source location is captured.
          var numberOfReferences = CollectXRefData(id, true, false);
          if (numberOfReferences == 1)
          {
            if (m_XRefPair != null && m_XRefPair.Count > 0)
            {
              // The source is pushed only when a jump really happens. If the dialog is cancelled,
              // the stack stays as it was.
              m_GoToStack.Push(m_XRefPairStack); // Store the previous graph window
              ICoreObject referencer = m_XRefPair[0].Referencer;
              JumpToRWAccess(m_XRefPair[0], referencer);
            }
          }
          else if (numberOfReferences > 1)
          {
            // The dialog shows the candidates from m_XRefPair and returns the chosen pair and its
            // referencer.
            using (var dialog = new RWAccessDialog(WorkingContext, m_XRefPair))
            {
              var result = dialog.ShowDialog();
              if (result == DialogResult.OK && dialog.FinalGoto != null)
              {
                m_GoToStack.Push(m_XRefPairStack); // Store the previous graph window
                JumpToRWAccess(dialog.FinalGoto, dialog.FinalObject); // Open the new graph window
              }
            }
          }

          // Returns Handled even when nothing matched, so no other target gets the command.
          return CommandResults.Handled();
        }

        if (command.CommandID == s_GoToRWAccessStackId) // IECPL.GoToRWAccessStack
        {
          GoToXRefPair goToXRefPair = null;
          ICoreObject referencer = null;
          // Pops until an entry with a referencer is found. If every entry lacks one, the stack
          // ends up empty and no jump happens.
          while (referencer == null && m_GoToStack.Count > 0)
          {
            goToXRefPair = m_GoToStack.Pop();
            referencer = goToXRefPair.Referencer;
          }

          if (referencer != null)
          {
            JumpToRWAccess(goToXRefPair, referencer);
          }

          return CommandResults.Handled();
        }
      }

      // Only commands this target does not execute end here and report NotHandled.
      return CommandResults.NotHandled();
    }

    /// <summary>
    /// Get the simple description, detailed description and the Tool tip text for the RWAccess Command
    /// </summary>
    /// <param name="command">
    /// The ICommand.
    /// </param>
    /// <param name="simpleDescription">
    /// The simple description (empty)
    /// </param>
    /// <param name="detailedDescription">
    /// The detailed description (empty)
    /// </param>
    /// <param name="tooltipText">
    /// The Tool tip text (empty)
    /// </param>
    void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
    {
      simpleDescription = new MultiLanguageString(string.Empty);
      detailedDescription = new MultiLanguageString(string.Empty);
      tooltipText = new MultiLanguageString(string.Empty);
    }

    /// <summary>
    /// Get the Undo Behavior
    /// </summary>
    /// <param name="command">
    /// The ICommand
    /// </param>
    /// <returns>
    /// The undo behavior
    /// </returns>
    TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
    {
      return TargetUndoBehavior.NoTracking; // We will not make any change ourselves.
    }

    /// <summary>
    /// Decide if we are responsible for this command (command id, command objects/ element)
    /// </summary>
    /// <param name="command">
    /// The ICommand
    /// </param>
    /// <returns>
    /// True, if we are responsible for this command.
    /// </returns>
    bool ICommandTarget.IsResponsible(ICommand command)
    {
      if (command == null)
      {
        return false;
      }

      return command.CommandID == s_GoToRWAccessId
             || command.CommandID == s_GoToRWAccessStackId;
    }

    /// <summary>
    /// Enable the menu item only if a read- or write-access can be reached
    /// </summary>
    /// <remarks>Implements IECPL.Command.UpdateCommandUI</remarks>
    /// <param name="command">The command ITool to update the UI for</param>
    /// <param name="updateUi">The command UI update object</param>
    /// <returns>True if this object handled the UI update; false otherwise</returns>
    bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
    {
      if (command == null)
      {
        return false;
      }

      if (updateUi == null)
      {
        return false;
      }

      // Starts disabled. Every early return true below leaves the menu item disabled but marks the
      // update as handled.
      updateUi.Enabled = false;
      if (command.CommandObjects == null || command.CommandObjects.Count != 1 || command.CommandObjects[0] == null
          || command.Arguments == null)
      {
        return true;
      }

      if (command.CommandID == s_GoToRWAccessId)
      {
        IIdent id = null;
        if (!TryGetIdentFromCommandObject(command.CommandObjects[0] as IServiceProvider, out id))
        {
          return true;
        }

        // The jump is offered only while the scope is offline.
        if (IecplUtilitiesFacade.Instance.IsScopeNotOffline(id.IdentManager.ExternalContext.ContextObject))
        {
          return true;
        }

        var graphObject = command.CommandObjects[0] as IFLGElement;
        // For graphic elements, NetId and UId are rewritten in place on the command's own
        // arguments. This happens only when both keys already exist, and a key is re-added only if
        // its source value can be resolved.
        if (graphObject != null && command.Arguments["NetId"] != null && command.Arguments["UId"] != null)
        {
          // Change the NetId and UId for graphical objects.
          command.Arguments.Remove("NetId");
          command.Arguments.Remove("UId");
          if (graphObject.Instance != null && graphObject.Instance.Operand != null)
          {
            command.Arguments.Add("UId", graphObject.Instance.Operand.UId);
          }

          var identification = ((IFLGObject)graphObject).Component as IIdentification;
          if (identification != null)
          {
            var compileUnit = identification.DataTag as ICompileUnit;
            if (compileUnit != null)
            {
              command.Arguments.Add("NetId", compileUnit.RefID);
            }
          }
        }

        // Also stores NetId, UId and the ProgramStatus flag in fields that Execute later depends
        // on.
        var operand = CheckOperandAndSetParameters(id, command);
        if (!operand)
        {
          return true;
        }

        // Runs a full lookup on every UI update just to decide whether the item is enabled. The
        // results stay in m_XRefPair afterwards.
        ResetMembers();
        var xRefCount = CollectXRefData(id, false, false);
        if (xRefCount < 1)
        {
          return true;
        }

        updateUi.Enabled = true;
        return true;
      }

      if (command.CommandID == s_GoToRWAccessStackId)
      {
        // Enabled while any entry remains, including entries Execute would skip for lacking a
        // referencer.
        if (m_GoToStack.Count > 0)
        {
          updateUi.Enabled = true;
        }

        return true;
      }

      return false;
    }

    #endregion

    private bool TryGetIdentFromCommandObject(IServiceProvider serviceProvider, out IIdent theIdent)
    {
      theIdent = null;
      if (serviceProvider == null) return false;

      theIdent = serviceProvider.GetService(typeof(IIdent)) as IIdent;
      if (theIdent == null) return false;

      return true;
    }

    /// <summary>
    /// Returns the 1-based position of the linked source whose RefID equals netId, or 0 if none
    /// matches. For example, a match at index 2 returns 3.
    /// </summary>
    private static int GetCompileUnitNumber(ICoreObject referencer, int netId)
    {
      using (var co = referencer.GetLinkedObjects(FunctionalObjectData.Sources, GetLinkedObjectsFlags.IncludeAttr))
      {
        if (co == null)
        {
          return 0;
        }

        for (var i = 0; i < co.Count; i++)
        {
          var aa = co[i].GetAttributeSet<ICompileUnitData>();
          if (aa != null)
          {
            if (aa.RefID == netId)
            {
              return i + 1;
            }
          }
        }
      }

      return 0;
    }

    /// <summary>
    /// Check the operand and sets the NetId and UId
    /// </summary>
    private bool CheckOperandAndSetParameters(IIdent operand, ICommand command)
    {
      // Only simple or global accesses are supported. Other ident kinds never enable the command.
      if (!(operand is ISimpleAccess) && !(operand is IGlobalAccess))
      {
        return false;
      }

      var isSet = false;
      m_ProgramStatusArgumentValue = false;
      // Reads NetId, UId and ProgramStatus. Only a UId counts as a selection, and Convert.ToInt32
      // throws if a value is not convertible. ProgramStatus is on only for the exact,
      // case-sensitive text "On".
      foreach (string key in command.Arguments)
      {
        switch (key)
        {
          case "NetId":
            m_SelectedNetId = Convert.ToInt32(command.Arguments[key]);
            break;
          case "UId":
            m_SelectedUId = Convert.ToInt32(command.Arguments[key]);
            isSet = true;
            break;
          case "ProgramStatus":
            var programStatusValueString = command.Arguments[key].ToString();
            if (programStatusValueString.Equals("On"))
            {
              m_ProgramStatusArgumentValue = true;
            }
            break;
        }
      }

      if (!isSet)
      {
        // Falls back to a CrossRefLocation from the command object. That replaces both NetId and
        // UId together.
        var provider = command.CommandObjects[0] as IServiceProvider; // if still not set - try via command object
        if (provider != null && provider.GetService(typeof(CrossRefLocation)) != null)
        {
          var crossRefLocation = (CrossRefLocation)provider.GetService(typeof(CrossRefLocation));
          m_SelectedNetId = crossRefLocation.NetId;
          m_SelectedUId = crossRefLocation.UId;
          isSet = true;
        }
      }

      return isSet;
    }

    /// <summary>
    /// Collect the XRef data for the selected operand.
    /// </summary>
    /// <param name="selectedIdent">
    /// The selected ident.
    /// </param>
    /// <param name="calledFromExecute">
    /// Is the method called from Exceute method.
    /// </param>
    /// <param name="calledFromBl">
    /// If called from BL the SelectedAccessKind is already set.
    /// </param>
    /// <returns>
    /// The number of read and write accesses.
    /// </returns>
    private int CollectXRefData(IIdent selectedIdent, bool calledFromExecute, bool calledFromBl)
    {
      // An ident that does not exist yields no accesses.
      if ((selectedIdent.IdentState & IdentStateBitMask.Existant) == 0)
      {
        return 0;
      }

      // Determines the selected access kind from the ident's location that matches the selected
      // NetId and UId. It stays None if no location matches, which returns 0 below.
      if (!calledFromBl)
      {
        SetXRefAccessKind(selectedIdent);
      }

      var target = GetTarget(selectedIdent);
      var lookupHelper = new LookupHelper(target);

      var readOperand = new List<CrossRefAccessKind>();

      // Searches the opposite direction. A read or program-status read looks for writes, and a
      // write looks for both read kinds.
      if (m_SelectedAccessKind == CrossRefAccessKind.Read || m_SelectedAccessKind == CrossRefAccessKind.ReadAccessToProgramStatus)
      {
        readOperand.Add(CrossRefAccessKind.Write);
      }
      else if (m_SelectedAccessKind == CrossRefAccessKind.Write)
      {
        readOperand.Add(CrossRefAccessKind.Read);
        readOperand.Add(CrossRefAccessKind.ReadAccessToProgramStatus);
      }
      else
      {
        return 0; // e.g. symbolic access
      }

      var count = 0;

      // Results are appended, so callers must call ResetMembers first or earlier matches are
      // counted again.
      foreach (GoToXRefPair xRefPair in lookupHelper.FindUsages(selectedIdent, readOperand.ToArray()))
      {
        m_XRefPair.Add(xRefPair);
        m_ListOfXRefLocations.Add(xRefPair.IdentXRefLocation);
        ++count;
      }

      if (calledFromExecute)
      {
        var xRefLocation = IdentHelpers.GetXRefLocation(selectedIdent, m_SelectedNetId, m_SelectedUId);
        var parentBlock = IdentHelpers.GetParentBlock(selectedIdent);
        m_XRefPairStack = new GoToXRefPair(xRefLocation, parentBlock, selectedIdent.RefId);
      }

      return count;
    }

    private static ICoreObject GetTarget(IIdent ident)
    {
      var parentBlock = IdentHelpers.GetParentBlock(ident);
      return parentBlock.GetTarget();
    }

    private void SetXRefAccessKind(IIdent selectedIdent)
    {
      if (selectedIdent.Locations == null)
      {
        return;
      }

      // Only the first location with a matching NetId and UId decides the kind.
      foreach (CrossRefLocation xRefLoc in selectedIdent.Locations)
      {
        if (xRefLoc.NetId == m_SelectedNetId && xRefLoc.UId == m_SelectedUId)
        {
          m_SelectedAccessKind = xRefLoc.AccessKind;
          break;
        }
      }
    }

    /// <summary>
    /// Open the graph window.
    /// </summary>
    internal void JumpToRWAccess(GoToXRefPair goToXRefPair, ICoreObject referencer)
    {
      var processor =
        WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true) as ICommandProcessor;

      // Opens the referencer in its editor and passes the target location as arguments.
      var commandEditObject = processor.CreateCommand("Application.EditObject");
      commandEditObject.CommandObjects = new System.Collections.ArrayList();
      commandEditObject.CommandObjects.Add(referencer);

      commandEditObject.Arguments = new NameObjectCollection();
      commandEditObject.Arguments.Add("UID", goToXRefPair.IdentXRefLocation.UId);
      commandEditObject.Arguments.Add("NetID", goToXRefPair.IdentXRefLocation.NetId);
      commandEditObject.Arguments.Add("LineNo", goToXRefPair.IdentXRefLocation.LineNo);
      commandEditObject.Arguments.Add("Name", goToXRefPair.IdentXRefLocation.Name);
      commandEditObject.Arguments.Add("AccessKind", goToXRefPair.IdentXRefLocation.AccessKind);
      commandEditObject.Arguments.Add("GenericBrowser.ID", "ProjectNavigator");
      commandEditObject.Arguments.Add("GenericBrowser.RootObjects", referencer.Context.RootObjects);
      // Program status is forwarded only when the triggering command asked for it with "On".
      if (m_ProgramStatusArgumentValue)
      {
        commandEditObject.Arguments.Add("ProgramStatus", "On");
      }

      processor.Execute(commandEditObject);
    }

    private void ResetMembers()
    {
      // m_SelectedNetId, m_SelectedUId and the stack are kept intentionally, since the next
      // Execute and back-navigation depend on them.
      m_XRefPair.Clear();
      if (m_ListOfXRefLocations != null)
      {
        m_ListOfXRefLocations.Clear();
      }

      m_SelectedAccessKind = CrossRefAccessKind.None;
    }

    private string GetGraphLocationString(ICoreObject parentBlock, CrossRefLocation xRefLoc)
    {
      // Location text is produced only for GRAPH and FBDHiGraph blocks. Every other case returns
      // an empty string.
      var iecBaseBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(parentBlock) as ICodeBlock;
      if (iecBaseBlock == null)
      {
        return "";
      }

      if (iecBaseBlock.Language != ProgrammingLanguage.GRAPH
          && iecBaseBlock.Language != ProgrammingLanguage.FBDHiGraph)
      {
        return "";
      }

      // Registers with the ident manager in a mode not relevant for cross-references while the
      // location text is built, and releases it on dispose.
      using (iecBaseBlock.IdentManager.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.NotRelevantForCrossRef))
      {
        IXRefLocationTextByBlockProvider provider =
          WorkingContextExtensionFacade.Instance.LoadDlc<IXRefLocationTextByBlockProvider>(WorkingContext, "GraphBlockLogic.GraphXRefLocationProvider");
        return provider.GetLocationUIText(iecBaseBlock, xRefLoc.NetId, xRefLoc.UId).ToString();
      }
    }
  }
}
