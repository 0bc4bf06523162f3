/*
 * Turns a user command into a token string naming the watch tables and lines it affects, and later
 * resolves that token against a project to ask a job terminator whether running jobs on those
 * tables may be stopped. DetermineAuthorizationToken first filters the command by its ID and
 * changed property, then collects affected tables from the command result, from the lines gathered
 * by AutoFillCommandAuthorizationHelper, or from the command and context objects. Each table
 * becomes one ModifyWithTriggerToken segment, and the segments are joined with the separator.
 * AuthorizeWithToken splits the string again, sorts the opened tables into three lists and hands
 * them to the terminator. The autofill path reads the helper's static state, so it only sees lines
 * added between Begin and End.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.AccessControl
{
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Welrator.Lang.Model.Debugging;
  using Siemens.Welrator.Lang.VatService.Jobs;
  using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
  using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;

  using System;
  using System.Collections.Generic;
  using System.Text;

  internal sealed class CommandAuthorization
  {
    /// <summary>
    /// Returns null both when the command needs no authorization and when it touches no table,
    /// because CreateAuthorizationToken turns an empty dictionary into null.
    /// </summary>
    public static string DetermineAuthorizationToken(ICommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      if (!CommandRequiresAuthorization(command))
      {
        return null;
      }

      return CreateAuthorizationToken(GetChangedTables(command));
    }

    /// <summary>
    /// The token must have the format built by CreateAuthorizationToken. The method returns true
    /// when there is no token; otherwise it returns the terminator's answer.
    /// </summary>
    public static bool AuthorizeWithToken(ICoreContext projectContext, IJobTerminator jobTerminator, string authorizationToken)
    {
      if (projectContext == null)
      {
        throw new ArgumentNullException(nameof(projectContext));
      }

      if (jobTerminator == null)
      {
        throw new ArgumentNullException(nameof(jobTerminator));
      }

      if (String.IsNullOrEmpty(authorizationToken))
      {
        return true; // nothing to do, the command did not influence any active varables or did not write to peripheral outputs.
      }

      // Splitting on the separator undoes CreateAuthorizationToken: "A|B" gives two segments, and
      // each one is parsed back by ModifyWithTriggerToken.Create.
      var tokens = authorizationToken.Split(Seperator);

      var tablesWithPeripheralOutputsRelevantToWrite = new List<IVarTable>();
      var tablesWithVariablesRelevantToModify = new List<IVarTable>();
      var tablesWithFailsafeVariablesRelevantToModify = new List<IVarTable>();

      foreach (var token in tokens)
      {
        var triggerAuthorizationToken = ModifyWithTriggerToken.Create(token);
        var tableId = ObjectId.Parse(triggerAuthorizationToken.TableId);
        var tableCore = projectContext.LookupInstance(tableId);
        // Tables the project no longer knows, and core objects without an opened table, are
        // skipped without error.
        if (tableCore != null)
        {
          IVarTable varTable = GetVarTableFromCoreObject(tableCore);
          if (varTable != null)
          {
            // The peripheral-output list only takes tokens for a whole table, where LineIds is
            // null. A token for single lines never adds its table here, even when the table has
            // peripheral outputs enabled.
            if (varTable.IsPeripheralOutputsEnabled
                && triggerAuthorizationToken.LineIds == null // Whole Table Peripheral Trigger
                && varTable.Device.IsResponsibleForEnabledPeripheralOutput(varTable) && !varTable.DisablesPeripheryOutputs)
            {
              tablesWithPeripheralOutputsRelevantToWrite.Add(varTable);
            }

            // This check and the next one differ only in the failsafe flag, so a modifying table
            // goes into exactly one of the two modify lists. It can also be in the
            // peripheral-output list.
            if (TheTableIsModifying(varTable, triggerAuthorizationToken.LineIds) && !varTable.RunningModifyJobsContainFailsafeOperands)
            {
              tablesWithVariablesRelevantToModify.Add(varTable);
            }

            if (TheTableIsModifying(varTable, triggerAuthorizationToken.LineIds) && varTable.RunningModifyJobsContainFailsafeOperands)
            {
              tablesWithFailsafeVariablesRelevantToModify.Add(varTable);
            }
          }
        }
      }

      // The terminator is called even when all three lists are empty, and its result decides the
      // outcome.
      var canBeTerminated = jobTerminator.TryTerminatingRunningJobsWithUserFeedback(tablesWithPeripheralOutputsRelevantToWrite, tablesWithVariablesRelevantToModify, tablesWithFailsafeVariablesRelevantToModify);
      if (!canBeTerminated)
      {
        return false;
      }

      return true; // authorization success.
    }

    /// <summary>
    ///              Decides whether the current command is relevant for authorization.
    /// </summary>
    /// <param name="command">The command which has effect on the table.</param>
    /// <returns><c>true</c> if the command is relevant to authorize; otherwise, <c>false</c>.</returns>
    private static bool CommandRequiresAuthorization(ICommand command)
    {
      // SetProperty only counts when it targets the VatService and sets a property that is not
      // exempt. Every other case falls through to the list check at the end.
      if ("Common.SetProperty" == command.CommandID)
      {
        if (!(command.CommandTarget is VatService))
        {
          return false;
        }

        // The direct cast throws if the argument is not an IPropertyAdapter.
        var propertyAdapter = (IPropertyAdapter)command.Arguments["PropertyAdapter"];
        if (propertyAdapter == null || !PropertyMustBeAuthorized(propertyAdapter.PropertyName))
        {
          return false;
        }
      }

      // Autofill needs authorization if any changed attribute needs it. A fill of only
      // display-only attributes is exempt.
      if (command.CommandID == "DomainGrid.AutoFillEnd")
      {
        // Null means AddLine has not run since Begin, which resets the attributes, so the autofill
        // changed nothing to authorize. AddLine overwrites the attributes, so only those from its
        // most recent call are checked here.
        if (AutoFillCommandAuthorizationHelper.ChangedAttributes == null)
        {
          return false;
        }

        var anyAttributeMustBeAuthorized = false;
        foreach (var attribute in AutoFillCommandAuthorizationHelper.ChangedAttributes)
        {
          if (PropertyMustBeAuthorized(attribute))
          {
            anyAttributeMustBeAuthorized = true;
          }
        }

        if (!anyAttributeMustBeAuthorized)
        {
          return false;
        }
      }

      // Final gate: a command passes only if its ID is listed, even after the SetProperty and
      // autofill checks succeed.
      return s_CommandsRequireAuthorization.Contains(command.CommandID);
    }

    /// <summary>
    ///              Determines the tables which are influenced by the command sent by user.
    /// </summary>
    /// <param name="command">The command which has effect on the table.</param>
    /// <returns>A list of tables to watch.</returns>
    private static Dictionary<ICoreObject, List<IVarLineStorage>> GetChangedTables(ICommand command)
    {
      // Keys are table core objects. A value is the list of affected line storages, or null when
      // the whole table is affected.
      Dictionary<ICoreObject, List<IVarLineStorage>> influencedObjects = new Dictionary<ICoreObject, List<IVarLineStorage>>();

      // Check whether the command result is relevant to the authorization.
      if (s_CommandRequireAuthorizationAfterExection.Contains(command.CommandID))
      {
        // For these commands the tables come from the return value, and CommandObjects are never
        // consulted. When there is no return value, AutoFillEnd reads the helper's lines; any
        // other command yields an empty dictionary and so a null token.
        if (command.CommandResult.ReturnValue != null)
        {
          AddToInflunecedTablesList(GetChangedCoreObjectsFromResultObjects(command), influencedObjects);
        }
        else if (command.CommandID == "DomainGrid.AutoFillEnd")
        {
          // ChangedVarLines is only non-null between the helper's Begin and End, so this path
          // needs that window.
          foreach (IVarLine line in AutoFillCommandAuthorizationHelper.ChangedVarLines)
          {
            AddToInflunecedTablesList(GetChangedObjects(line), influencedObjects);
          }

          return influencedObjects;
        }

        return influencedObjects;
      }

      if (command.CommandObjects != null && command.CommandObjects.Count != 0)
      {
        foreach (var commandObject in command.CommandObjects)
        {
            AddToInflunecedTablesList(GetChangedObjects(commandObject), influencedObjects);
        }
      }
      // The context object is only a fallback, used when the command objects gave no table or
      // line.
      if (influencedObjects.Count == 0)
      {
        AddToInflunecedTablesList(GetChangedObjects(command.ContextObject), influencedObjects);
      }

      return influencedObjects;
    }

    /// <summary>
    /// Maps one object to table core objects or line storages. A table core object gives itself, a
    /// watch-table folder or subfolder gives every table in its subtree, a table business object
    /// gives its core object, and a line or line view gives the line's storage. Null and
    /// unrecognized objects give null.
    /// </summary>
    private static IEnumerable<object> GetChangedObjects(Object changedObject)
    {
      List<object> value = null;
      if (changedObject == null)
      {
        return null;
      }

      if (changedObject is ICoreObject)
      {
        if (((ICoreObject)changedObject).IsTypeOf(VarTableData.FullName))
        {
          value = new List<object> { (ICoreObject)changedObject };
        }

        var browsable = changedObject as Automation.Basics.Browsing.IBrowsable;
        // This folder check comes after the table check, so a matching folder replaces the value
        // set above.
        if (browsable != null && (browsable.GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder" || browsable.GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder"))
        {
          value = GetVarTableObjectsFromFolder((ICoreObject)changedObject);
        }
      }
      else if (changedObject is VarTableBase)
      {
        value = new List<object> { ((IBusinessLogicObject)changedObject).CoreObject };
      }
      else if (changedObject is VarLine)
      {
        value = new List<object> { ((VarLine)changedObject).Storage };
      }
      else if (changedObject is VarLineView)
      {
        value = new List<object> { ((VarLineView)changedObject).Line.Storage };
      }

      return value;
    }

    /// <summary>
    /// A table added as a whole keeps its null entry, whether its lines come before or after it.
    /// A duplicate line is stored once.
    /// </summary>
    private static void AddToInflunecedTablesList(IEnumerable<object> objects, Dictionary<ICoreObject, List<IVarLineStorage>> influencedObjects)
    {
      // A null list comes from an unrecognized object and is ignored.
      if (objects == null)
      {
        return;
      }

      ICoreObject treeOwner;
      foreach (var obj in objects)
      {
        ICoreObject varTable = obj as ICoreObject;
        IVarLineStorage lineStorage = obj as IVarLineStorage;
        if (varTable != null && varTable.IsTypeOf(VarTableData.FullName))
        {
          influencedObjects[varTable] = null;
        }
        else if (lineStorage != null)
        {
          // Lines are grouped under the parent of their storage, and that parent becomes the
          // dictionary key.
          treeOwner = lineStorage.GetParent();
          if (!influencedObjects.ContainsKey(treeOwner))
          {
            influencedObjects.Add(treeOwner, new List<IVarLineStorage>());
          }

          if (influencedObjects[treeOwner] == null)
          {
            continue;
          }

          if (!influencedObjects[treeOwner].Contains(lineStorage))
          {
            influencedObjects[treeOwner].Add(lineStorage);
          }
        }
      }
    }

    /// <summary>
    /// Finds the VatService through the object's working context and returns its opened table for
    /// the core object. The direct casts fail if the object is not an IServiceProvider or the
    /// loaded service is not a VatService.
    /// </summary>
    private static IVarTable GetVarTableFromCoreObject(ICoreObject coreObject)
    {
      Automation.Basics.IWorkingContextProvider workingContextProvider = (Automation.Basics.IWorkingContextProvider)((IServiceProvider)coreObject).GetService(typeof(Automation.Basics.IWorkingContextProvider));
      VatService vatService = (VatService)workingContextProvider.WorkingContext.DlcManager.Load("PlcLanguages.VatService");
      var varTable = vatService.GetOpenedVarTable(coreObject);
      return varTable;
    }

    /// <summary>
    /// A name that begins with the full VarLine type name is cut to its last dot segment, so
    /// "&lt;VarLine type name&gt;.Comment" becomes "Comment" and returns false. Only Format,
    /// Comment and MonitorTrigger are exempt; any other name, even an unknown one, needs
    /// authorization. A null name throws.
    /// </summary>
    private static bool PropertyMustBeAuthorized(string propertyName)
    {
      if (propertyName.StartsWith(typeof(VarLine).FullName))
      {
        var segmentOfVarLineAttributId = propertyName.Split('.');
        propertyName = segmentOfVarLineAttributId[(segmentOfVarLineAttributId.Length - 1)];
      }

      if (propertyName.Equals(nameof(VarLineView.Format)) || propertyName.Equals(nameof(VarLineView.Comment)) || propertyName.Equals(nameof(VarLineView.MonitorTrigger)))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// A single result object goes through GetChangedObjects. Collections are collected without
    /// duplicates. Because IEnumerable&lt;T&gt; is covariant, an IEnumerable&lt;IVarLine&gt; also
    /// matches IEnumerable&lt;object&gt;, so both loops run on it and the Contains checks stop its
    /// storages from being added twice.
    /// </summary>
    private static IEnumerable<object> GetChangedCoreObjectsFromResultObjects(ICommand command)
    {
      var commandResult = command.CommandResult.ReturnValue;

      if (commandResult is ICoreObject || commandResult is VarTableBase || commandResult is VarLine || commandResult is VarLineView)
      {
        return GetChangedObjects(commandResult);
      }

      List<object> validObjects = new List<object>();

      if (commandResult is IEnumerable<object>)
      {
        var commandResultObjects = commandResult as IEnumerable<object>;
        foreach (var returnObject in commandResultObjects)
        {
          var varTable = returnObject as ICoreObject;
          if (varTable != null && varTable.IsTypeOf(VarTableData.FullName) && !validObjects.Contains(varTable))
          {
            validObjects.Add(varTable);
          }

          var lineStorage = returnObject as IVarLineStorage;
          if (lineStorage != null && !validObjects.Contains(lineStorage))
          {
            validObjects.Add(lineStorage);
          }
        }
      }

      if (commandResult is IEnumerable<IVarLine>)
      {
        var commandResultObjects = commandResult as IEnumerable<IVarLine>;
        foreach (var returnObject in commandResultObjects)
        {
          // Every item of an IVarLine sequence is cast to IVarLineInternal, and the cast throws
          // for any other implementation.
          var lineStorage = ((IVarLineInternal)(returnObject)).Storage;
          if (!validObjects.Contains(lineStorage))
          {
            validObjects.Add(lineStorage);
          }
        }
      }

      return validObjects;
    }

    /// <summary>
    /// Builds one segment per table with a separator only between segments. For example, two tables
    /// give "tokA|tokB" with no separator at the end. A table's null line list is passed on as it
    /// is.
    /// </summary>
    private static string CreateAuthorizationToken(Dictionary<ICoreObject, List<IVarLineStorage>> tables)
    {
      if (tables == null || tables.Count == 0)
      {
        return null;
      }

      var authorizationToken = new StringBuilder();
      foreach (var tablePair in tables)
      {
        if (authorizationToken.Length > 0)
        {
          authorizationToken.Append(Seperator);
        }

        authorizationToken.Append(ModifyWithTriggerToken.Create(tablePair.Key, tablePair.Value).StringValue);
      }

      return authorizationToken.ToString();
    }

    /// <summary>
    ///              Determines whether the specific lines are modifing in context of table. If no lineIds are specified, it is checked if the whole table is modifing
    /// </summary>
    /// <param name="table">The table to check.</param>
    /// <param name="lineIds">The identifiers of Lines that should be checked.</param>
    /// <returns><c>true</c> if the varlines are modifying; otherwise, <c>false</c>.</returns>
    private static bool TheTableIsModifying(IVarTable table, IEnumerable<string> lineIds)
    {
      // The table-level IsModifying flag is checked first. Null ids mean the whole table counts.
      // Otherwise the result is true if any listed line that still exists has a modify value in a
      // job. An empty id list gives false, and an id that is not numeric makes Int32.Parse throw.
      if (!table.IsModifying)
      {
        return false;
      }

      if (lineIds == null)
      {
        return true;
      }

      foreach (var id in lineIds)
      {
        var varLineId = Int32.Parse(id);
        IVarLine varLine = table.VarLineCollection.GetVarLine(varLineId);
        if (varLine != null && varLine.ModifyValue != null && varLine.ModifyValue.IsInJob)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    ///              Gets the var table objects from folder recursively.
    /// </summary>
    /// <param name="folder">The folder from which the varTableObjects should be derived.</param>
    /// <returns>THe vartable objects, that are aggregated in the whole subtree of this folder.</returns>
    private static List<object> GetVarTableObjectsFromFolder(ICoreObject folder)
    {
      List<object> returnList = new List<object>();
      // The ShowDeleted flag is passed. Force tables are excluded, nested watch-table folders are
      // searched recursively, and all other elements are ignored.
      ICoreObjectCollection coreObjectCollection = folder.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.ShowDeleted);
      foreach (ICoreObject obj in coreObjectCollection)
      {
        if (obj.IsTypeOf(VarTableData.FullName) && !obj.IsTypeOf(VarTableForceData.FullName))
        {
          returnList.Add(obj);
        }
        else
        {
          var browsable = obj as Automation.Basics.Browsing.IBrowsable;
          if (browsable != null && (browsable.GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder" || browsable.GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder"))
          {
            returnList.AddRange(GetVarTableObjectsFromFolder(obj));
          }
        }
      }

      return returnList;
    }

    /// <summary>
    ///              This list holds all command, which definitly have an impact on variables or peripheral outputs.
    /// </summary>
    private static readonly List<string> s_CommandsRequireAuthorization =
        new List<string>
    {
            "Common.SetProperty",
            "DomainGrid.AutoFillEnd",
            "IECPL.VatService.AdaptIdents",
            "IECPL.VatService.VarTableImport",
            "Common.Paste",
            "Common.SubPaste",
            "Application.VarTableSubPaste",
            "Common.Delete",
            "IECPL.VatService.AddNewWatchtable",
            "IECPL.VatService.UpdateChangedAndMergedIdents"
    };

    /// <summary>
    ///              This list contains command, which require authorization after the execution.
    /// </summary>
    public static List<string> s_CommandRequireAuthorizationAfterExection =
       new List<string>
   {
      "IECPL.VatService.VarTableImport", // VarTableImport is not undoable.
      "Application.VarTableSubPaste", // The return value does not contain the NotOverwrittenRows.
      "IECPL.VatService.AddNewWatchtable", // Add a new vattable to a folder.
      "DomainGrid.AutoFillEnd",
      "IECPL.VatService.UpdateChangedAndMergedIdents",
      "Common.Paste",
      "Common.SubPaste"
   };

    /// <summary>
    ///              The sperator, which seperates the different changed tables respectivley their ids.
    /// </summary>
    private const char Seperator = '|';
  }
}
