using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	/// <summary>
	/// Represents the SubPaste command for Variable tables also known as Watchtables. 
	/// </summary>
	internal class CmdTableSubPaste 
      : CommandBase
	{
		#region Properties

		/// <summary>
		/// Gets the command processor that shall be used for sending the generated commands
		/// </summary>
		private ICommandProcessor CommandProcessor
		{
			get;
		}

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="CmdTableSubPaste"/> class.
		/// </summary>
		/// <param name="service">The VatService</param>
		/// <param name="commandProcessor">The Command processor</param>
		/// <exception cref="System.ArgumentNullException">Thrown if a required parameter is null.</exception>
		public CmdTableSubPaste(IVatService service, ICommandProcessor commandProcessor)
			:base(service)
		{
			if (null == commandProcessor)
			{
				throw new ArgumentNullException(nameof(commandProcessor));
			}

			this.CommandProcessor = commandProcessor;
		}

		#endregion

		#region CommandTarget interface implementation

		/// <summary>
		/// Executes the specified command
		/// </summary>
		/// <param name="command">Command to execute</param>		
		/// <returns>result of command execution</returns>
		public override CommandResult Execute(ICommand command)
		{
			CheckCommand(command);

			if (this.IsTargetSupported(command) == false)
			{
				return new CommandResult(CommandReturnCodes.Ok);
			}

			CommandResult commandResult = this.SendCommandCommonSubPasteForVarTable(command);
			return commandResult;
		}

		/// <summary>
		/// Gets the description of a given command
		/// </summary>
		/// <param name="command">Command for which to get the description</param>
		/// <param name="simpleDescription">Brief description of the command</param>
		/// <param name="detailedDescription">Detailed description of the command</param>
		/// <param name="tooltipText">Tooltip text of the command</param>
		/// <exception cref="System.ArgumentNullException">Thrown if a required parameter is null.</exception>
		public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (null == command)
			{
				throw new ArgumentNullException(nameof(command));
			}

			CheckCommand(command);

			string sourceOperation = command.Arguments["SourceOperation"] as string;
			if (string.Equals(sourceOperation, "copy", StringComparison.InvariantCultureIgnoreCase))
			{
				simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionVarTableSubPasteInsert", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
				detailedDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionVarTableSubPasteInsert", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
				tooltipText = new Siemens.Automation.Basics.MultiLanguageString("DescriptionVarTableSubPasteInsert", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
			}
			else
			{
				simpleDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionVarTableSubPasteMove", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
				detailedDescription = new Siemens.Automation.Basics.MultiLanguageString("DescriptionVarTableSubPasteMove", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
				tooltipText = new Siemens.Automation.Basics.MultiLanguageString("DescriptionVarTableSubPasteMove", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
			}
		}

		/// <summary>
		/// Gets the undo characteristics of a command
		/// </summary>
		/// <param name="command">Command to check</param>
		/// <returns>undo characteristics of the specified command</returns>
		public override TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			CheckCommand(command);
			return TargetUndoBehavior.SingleStep;
		}

		/// <summary>
		/// Check if the command is responsible
		/// </summary>
		/// <param name="command">the command to check</param>
		/// <returns>true if responsible</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if a required parameter is null.</exception>
		public override bool IsResponsible(ICommand command)
		{
			if (null == command)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if ("Application.VarTableSubPaste" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}

			if (null == command.CommandObjects || 0 == command.CommandObjects.Count)
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}

			return true;
		}

		/// <summary>
		/// Update the UI
		/// </summary>
		/// <param name="command">the command</param>
		/// <param name="updateUi">the UI</param>
		/// <returns>true if successful</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if a required parameter is null.</exception>
		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			if (null == command)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if (null == updateUi)
			{
				throw new ArgumentNullException(nameof(updateUi));
			}

			CheckCommand(command);

			updateUi.Enabled = false;

			if (this.IsTargetSupported(command) == false)
			{
				return false;
			}

			ICoreObject commandTarget = CmdTableSubPaste.GetSelectedCommandObject(command);
			if (commandTarget == null)
			{
				return false;
			}

			IBrowsable targetBrowsable = commandTarget as IBrowsable;
			if (targetBrowsable == null)
			{
				return false;
			}

			string targetType = targetBrowsable.GetBrowsableType().TypeName;
			if (targetType != "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder" && targetType != "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder")
			{
				return false;
			}

			IFormatterCache formatterCache = command.Arguments["FormatterCache"] as IFormatterCache;
			string sourceOperation = command.Arguments["SourceOperation"] as string;
			bool ret = false;

			if (formatterCache != null)
			{
				IIndependentFormatter independentFormatter =
						formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
				if (independentFormatter != null
						&& independentFormatter.ClipboardTypeDescriptors != null
						&& independentFormatter.ClipboardTypeDescriptors.Count > 0)
				{
					if (formatterCache.ClipboardService.IsRemoteDataObject(formatterCache.SharedDataObject))
					{
						ret = this.UpdateUICommonSubPasteForVarTable(command, updateUi);
					}
					else
					{
						ITargetClipboardObjectList clipboardObjects = independentFormatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchSelected);
						if (clipboardObjects != null && clipboardObjects.Count > 0)
						{
							for (int i = 0; i < clipboardObjects.Count; i++)
							{
								ICoreObject sourceObject = clipboardObjects[i].RealObject as ICoreObject;
								if (sourceObject == null)
								{
									return false;
								}

								if (sourceObject.IsTypeOf(Siemens.Welrator.Lang.Model.Debugging.VarTableForceData.FullName))
								{
									return false;
								}

								if (sourceObject.IsDeleting || sourceObject.IsDeleted)
								{
									return false;
								}

								if (string.Equals(sourceOperation, "cut", StringComparison.InvariantCultureIgnoreCase))
								{
									ICoreObject sourceContainer = (ICoreObject)command.CommandObjects[0];
									if (sourceObject.GetParent() == sourceContainer)
									{
										return false;
									}
								}
							}

							ret = this.UpdateUICommonSubPasteForVarTable(command, updateUi);
						}
					}
				}
			}

			return ret;
		}
		#endregion
		#region Private Methods
		private static void CheckCommand (ICommand command)
		{
			if (null == command)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if ("Application.VarTableSubPaste" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}

			if (null == command.CommandObjects || 0 == command.CommandObjects.Count)
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}

			if (!(command.CommandObjects[0] is ICoreObject))
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " to a command target of the type " + command.CommandObjects[0].GetType() + " is not supported.");
			}
		}

		/// <summary>
		/// Gets the variable tables that are influenced by the command execution and separates them into two dictionaries.
		/// The first dictionary holds the influenced variable tables that have no opened VarTableView object.
		/// The second dictionary holds the influenced variable tables that have an opened VarTableView object.
		/// The key of both dictionaries is the lower case name of the variable table. The caller is responsible
		/// for disposing the variable tables in the dictionaries.
		/// </summary>
		/// <remarks>
		/// A variable table is influenced by the execution of an SubPaste command, if it exists in the source clipboard and in the
		/// target watch-table folder.
		/// </remarks>
		/// <param name="command">The SubPaste command for searching</param>
		/// <param name="tablesWithBLButClosed">Dictionary containing the variable tables without an opened
		/// VarTableView object. The caller is responsible for disposing the variable tables</param>
		/// <param name="tablesWithBLAndOpened">Dictionary containing the variable tables with an opened VarTableView
		/// object. The caller is responsible for disposing the variable tables</param>
		private void GetTablesInfluencedByCommand(ICommand command, out IDictionary<string, VarTable> tablesWithBLButClosed, out IDictionary<string, VarTable> tablesWithBLAndOpened)
		{
			tablesWithBLButClosed = new Dictionary<string, VarTable>();
			tablesWithBLAndOpened = new Dictionary<string, VarTable>();

			if (command == null)
			{
				return;
			}

			ICoreObject commandTarget = CmdTableSubPaste.GetSelectedCommandObject(command);
			if (commandTarget == null)
			{
				return;
			}

			IBrowsable targetBrowsable = commandTarget as IBrowsable;
			if (targetBrowsable == null)
			{
				return;
			}

			string targetType = targetBrowsable.GetBrowsableType().TypeName;
			if (targetType != "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder" && targetType != "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder")
			{
				return;
			}

			ICoreObjectCollection watchTablesinTarget = commandTarget.GetLinkedObjects(FolderData.AggregatedElements);

			if (watchTablesinTarget == null || watchTablesinTarget.Count == 0)
			{
				watchTablesinTarget?.Dispose();
				watchTablesinTarget = null;

				return;
			}

			// build dictionary from the opened watch tables under the target folder
			Dictionary<string, VarTable> watchtablesInTarget = new Dictionary<string, VarTable>();
			for (int i = 0; i < watchTablesinTarget.Count; i++)
			{
				VarTable emptyWatchtable = (VarTable)this.Service.GetOpenedVarTable(watchTablesinTarget[i]);
				if (emptyWatchtable != null)
				{
					watchtablesInTarget.Add(emptyWatchtable.Name.ToLower(CultureInfo.InvariantCulture), emptyWatchtable);
				}
			}

			watchTablesinTarget.Dispose();
			watchTablesinTarget = null;
			if (watchtablesInTarget.Count == 0)
			{
				return;
			}

			IIndependentFormatter independentFormatter =
					command.Arguments["FormatterCache"] is IFormatterCache formatterCache ? formatterCache.GetReadOnlyFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter : null;
			if (independentFormatter != null
					&& independentFormatter.ClipboardTypeDescriptors != null
					&& independentFormatter.ClipboardTypeDescriptors.Count > 0)
			{
				ITargetClipboardObjectList clipboardObjects = independentFormatter.GetClipboardObjects(ClipboardObjectRoleFilter.MatchSelected);
				if (clipboardObjects != null && clipboardObjects.Count > 0)
				{
					// find watchtables which already exist in the target folder 
					for (int i = 0; i < clipboardObjects.Count; i++)
					{
						ICoreObject sourceObject = clipboardObjects[i].RealObject as ICoreObject;
						if (sourceObject == null)
							continue;

						if (sourceObject.IsDeleting || sourceObject.IsDeleted)
							continue;

						// watchtable is already existing in target folder ?
						string sourceTableName = ((ICoreAttributes)sourceObject.GetAttributeSet(typeof(ICoreAttributes))).Name.ToLower(CultureInfo.InvariantCulture);
						if (!watchtablesInTarget.ContainsKey(sourceTableName))
							continue;

						VarTable targetWatchtable = watchtablesInTarget[sourceTableName];
						if (targetWatchtable.VarTableView == null)
						{
							tablesWithBLButClosed.Add(targetWatchtable.Name.ToLower(CultureInfo.InvariantCulture), targetWatchtable);
						}
						else
						{
							tablesWithBLAndOpened.Add(targetWatchtable.Name.ToLower(CultureInfo.InvariantCulture), targetWatchtable);
						}
					}
				}
			}
		}

		private static ICoreObject GetSelectedCommandObject(ICommand command)
		{
			ICoreObject retVal = null;
			if (command.CommandObjects != null && command.CommandObjects.Count == 1)
			{
				if ((command.CommandObjects[0] is BrowsableSelection selection) && selection.SelectedObject != null)
				{
					retVal = selection.SelectedObject as ICoreObject;
				}
				else
				{
					retVal = command.CommandObjects[0] as ICoreObject;
				}
			}

			return retVal;
		}

		private bool UseConflictResolutionRename(ICommand command)
		{
			GetTablesInfluencedByCommand(command, out IDictionary<string, VarTable> tablesWithBLButClosed, out IDictionary<string, VarTable> tablesWithBLAndOpened);
			
			if (tablesWithBLAndOpened != null && tablesWithBLAndOpened.Count > 0)
				return true;

			if (tablesWithBLButClosed != null && tablesWithBLButClosed.Count > 0)
				foreach (KeyValuePair<string, VarTable> row in tablesWithBLButClosed)
					(row.Value as IDisposable).Dispose ();

			return false;
		}

		/// <summary>
		/// Creates SubPaste command.
		/// </summary>
		/// <param name="command">Current command.</param>
		/// <param name="updateUI">True, if command is for an update of the UI. False, if not.</param>
		/// <returns>SubPaste command.</returns>
		private ICommand CreateCommandApplicationSubPaste(ICommand command, bool updateUI)
		{
			if (command == null)
			{
				throw new System.ArgumentNullException(nameof(command));
			}
			ICommand applicationSubPaste = this.CommandProcessor.CreateCommand("Common.SubPaste", command.CommandObjects, command.Arguments);
			applicationSubPaste.WorkingContext = command.WorkingContext;

			IFormatterCache formatterCache = (IFormatterCache)command.Arguments["FormatterCache"];

			// For an update of the UI (enable/disable commands) with a remote data object,
			// no conflict resolution is determined.
			if (updateUI && formatterCache.ClipboardService.IsRemoteDataObject(formatterCache.SharedDataObject))
			{
				return applicationSubPaste;
			}

			// check if conflict resolution should be "Rename" or not
			if (this.UseConflictResolutionRename(command))
			{
				if (applicationSubPaste.Arguments == null)
				{
					applicationSubPaste.Arguments = new NameObjectCollection();
				}

				if (!NameObjectCollectionContainsKey(applicationSubPaste.Arguments, "ConflictResolution"))
				{
					applicationSubPaste.Arguments.Add("ConflictResolution", "Rename");
				}
			}

			return applicationSubPaste;
		}

		/// <summary>
		/// UpdateUI - SubPaste.
		/// </summary>
		/// <param name="command">Current command.</param>
		/// <param name="updateUI">Current UI update.</param>
		/// <returns>True, if Update is successful. False, if not.</returns>
		private bool UpdateUICommonSubPasteForVarTable(ICommand command, ICommandUIUpdate updateUI)
		{
			ICommand applicationSubPaste = this.CreateCommandApplicationSubPaste(command, true);

			// Check if an operation needs to be sent
			if (applicationSubPaste == null)
			{
				return false;
			}

			this.CommandProcessor.UpdateUI(updateUI, applicationSubPaste);
			return updateUI.Enabled;
		}

		/// <summary>
		/// Determines whether the command target is supported. The main purpose is to have here also the version check!
		/// </summary>
		/// <param name="command">The command whose target is checked</param>
		/// <returns>true if the products required by the target are installed</returns>
		private bool IsTargetSupported(ICommand command)
		{
			ICoreObject commandTarget = (ICoreObject)command.CommandObjects[0];
			ICoreObject cpuData = commandTarget.GetTarget();
			IReleaseManagementService releaseService = cpuData.GetCommonService<IReleaseManagementService>();
			bool isCompatible = releaseService.AreProductsInstalled(new List<ICoreObject>() { cpuData });
			return isCompatible;
		}

		/// <summary>
		/// Sends SubPaste.
		/// </summary>
		/// <param name="command">The current command.</param>
		/// <returns>CommandResult of sent command.</returns>
		private CommandResult SendCommandCommonSubPasteForVarTable(ICommand command)
		{
			CommandResult result = new CommandResult(CommandReturnCodes.Ok);

			ICommand applicationSubPaste = CreateCommandApplicationSubPaste(command, false);

			if (applicationSubPaste == null)
			{
				return result;
			}

			ICoreObject container = (ICoreObject)command.CommandObjects[0];

			IList<ICoreObject> watchtablesBefore = GetWatchtablesBelow(container);
			result = this.CommandProcessor.Execute(applicationSubPaste).CommandResult;
			IList<ICoreObject> watchtablesAfterwards = GetWatchtablesBelow(container);

			IEnumerable<ICoreObject> insertedTables = GetInsertedTables(watchtablesBefore, watchtablesAfterwards);

			// reset the web server attributes of each inserted table
			VarTableStorage.ResetWebServerAttributesIn(insertedTables);

			// return a enumerable with the instances of the pasted watch tables
			result.ReturnValue = insertedTables;

			return result;
		}

		private IList<ICoreObject> GetWatchtablesBelow(ICoreObject targetFolder)
		{
			IList<ICoreObject> watchtablesBelow = new List<ICoreObject>();

			ICoreObjectCollection linkedObjects = targetFolder.GetLinkedObjects(
					FolderData.AggregatedElements,
					GetLinkedObjectsFlags.AcceptUnknownTypes);
			foreach (ICoreObject aggregatedObject in linkedObjects)
			{
				if (aggregatedObject.IsTypeOf(VarTableData.FullName))
				{
					watchtablesBelow.Add(aggregatedObject);
				}
				else
				{
					IBrowsable browsableChild = (IBrowsable)aggregatedObject;
					string typeName = browsableChild.GetBrowsableType().TypeName;
					if (typeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder")
					{
						watchtablesBelow.AddRange(GetWatchtablesBelow(aggregatedObject));
					}
				}
			}

			linkedObjects.Dispose();

			return watchtablesBelow;
		}

		private static bool NameObjectCollectionContainsKey(NameObjectCollection nameObjectCollection, string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return false;
			}

			if (nameObjectCollection.HasKeys)
			{
				for (int i = 0; i < nameObjectCollection.AllKeys.Length; i++)
				{
					if (nameObjectCollection.AllKeys[i].Equals(key, StringComparison.InvariantCultureIgnoreCase))
					{
						return true;
					}
				}
			}

			return false;
		}

		private IEnumerable<ICoreObject> GetInsertedTables(IList<ICoreObject> tablesBeforePaste, IList<ICoreObject> tablesAfterPaste)
		{
			IList<ICoreObject> insertedTables = new List<ICoreObject>();

			// loop the list of tables after paste
			foreach (ICoreObject tableAfterPaste in tablesAfterPaste)
			{
				// check if the table was already in the list before the paste and add if not
				if (!tablesBeforePaste.Contains(tableAfterPaste))
				{
					insertedTables.Add(tableAfterPaste);
				}
			}

			return insertedTables;
		}
		#endregion
	}
}
