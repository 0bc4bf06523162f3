/*
 * Handles the command that adds a watch table under a watch-tables folder or one of its
 * subfolders. Execute takes the single selected object, checks it by its browsable type name and
 * reads the optional arguments. It then reuses one same-named table found through the name service
 * or creates a new one through the core object factory, fills any initial lines and sends an open
 * command. GetDescription builds the menu text from a unique default name before a successful run,
 * and from the real table name after one. CheckCommand guards the entry points against other
 * command IDs, and GetAcpOperationInfo reports an "Add" watch-table operation on the selection's
 * access-control root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.BOLExternal.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Umac.DOLInternal.Util.AcpRootObjectSupport;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Resource;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.ObjectFrame.Services;

using Arguments = System.Collections.Generic.IDictionary<string, object>;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService.Resource;

// Alias:
using VatServiceRes = Siemens.Welrator.PlcLanguages.VatService.Resource.VatService;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	#region CmdCreateTable

	/// <summary>
	/// Processes the command for creation a new watchtable
	/// </summary>
	internal class CmdCreateTable : CommandBase, IAcpMappingProvider
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="service"></param>
		/// <param name="vatServiceFunctions"></param>
		/// <param name="coreObjectFactory"></param>
		public CmdCreateTable(IVatService service, IVatServiceFunctions vatServiceFunctions, IVatCoreObjectFactory coreObjectFactory)
			: base(service)
		{
			// Set only here: the functions object is used to open the new table, and the factory
			// is used for lookup type info, creation and unique-name generation.
			this.VatServiceFunctions = vatServiceFunctions;
			this.CoreObjectFactory = coreObjectFactory;
		}

		/// <summary>
		/// Execute the command.
		/// </summary>
		/// <param name="command">The command</param>
		/// <returns>The result.</returns>
		public override CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			CheckCommand(command);

			// The result starts as Failed, so returning early for a missing selection reports
			// Failed; only a table in hand switches it to Ok.
			CommandResult commandResult = new CommandResult(CommandReturnCodes.Failed);

			// Yields null unless exactly one command object is present and it is, or wraps, an
			// ICoreObject.
			ICoreObject parent = GetSelectedCommandObject(command);

			// no selection for table creation available
			if (parent == null)
			{
				return commandResult;
			}

			bool isValidParent = false;

			IBrowsable parentObjectBrowsable = parent as IBrowsable;
			if (parentObjectBrowsable != null)
			{
				// Exact full type names are compared here, while UpdateCommandUI only checks the
				// name suffix, so a type that passes the UI check can still be rejected here.
				if ((parentObjectBrowsable.GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder")
					|| ((parentObjectBrowsable.GetBrowsableType().TypeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder.Subfolder")))
				{
					isValidParent = true;
				}
			}

			if (!isValidParent)
			{
				// A selection that is not a watch-tables folder throws instead of returning the
				// Failed result.
				throw new VatServiceException("Command IECPL.VatService.AddNewWatchtable contains invalid command object.");
			}

			string tableName = null;
			// A present value that is not a string becomes null through the as-cast and throws
			// like an empty string; only a null entry falls back to the default name.
			if (command.Arguments["TableName"] != null)
			{
				tableName = command.Arguments["TableName"] as String;
				if (string.IsNullOrEmpty(tableName))
				{
					throw new VatServiceException("Command IECPL.VatService.AddNewWatchtable contains invalid argument 'TableName'.");
				}
			}
			else
			{
				// The default name is the resource stem plus "_1", and it is not made unique here.
				tableName = VatServiceRes.DefaultWatchttableResX + "_1";
			}

			NameObjectCollection initialArguments = null;
			if (command.Arguments["InitialArguments"] != null)
			{
				// A value of any other type turns into null through the as-cast, so creation then
				// gets no initial arguments.
				initialArguments = command.Arguments["InitialArguments"] as NameObjectCollection;
			}

			bool useExistingByName = false;
			if (command.Arguments["UseExistingWatchtableWithSameName"] != null)
			{
				// This is a direct cast, so a non-bool value throws InvalidCastException.
				useExistingByName = (bool)command.Arguments["UseExistingWatchtableWithSameName"];
			}

			ICoreObject newWatchTable = null;
			if (useExistingByName)
			{
				// find by name
				INameService nameService = (INameService)command.WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.NameService");
				IAttributeSetInfo attributeSetInfo = CoreObjectFactory.VarTableTypeInfo.AttributeSets[typeof(ICoreAttributes).FullName];
				IAttributeInfo name = attributeSetInfo.Attributes["Name"];
				// The lookup searches the parent's target for objects of the var table type whose
				// Name attribute equals tableName.
				var existing = nameService.Lookup(parent.GetTarget().Context, parent.GetTarget(), name, tableName, CoreObjectFactory.VarTableTypeInfo);
				if (existing != null)
				{
					// Zero or several matches fall through to creation, so an ambiguous name
					// produces a new table instead of picking one of the matches.
					if (existing.Length == 1)
					{
						newWatchTable = existing[0];
					}
				}
			}

			if (newWatchTable == null)
			{
				// create watchtable
				newWatchTable = CoreObjectFactory.CreateVarTableData(parent, tableName, initialArguments);
			}

			// A null result from the factory gives Aborted, which is different from the Failed
			// result for a missing selection.
			if (newWatchTable != null)
			{
				commandResult.ReturnCode = CommandReturnCodes.Ok;
				commandResult.ReturnValue = newWatchTable;

				// The lines are filled before the editor is opened; a value that is not an
				// IEnumerable<IVarLineInitialData> makes the cast throw.
				if (command.Arguments["LineInitialData"] != null)
				{
					FillTable(newWatchTable, (IEnumerable<IVarLineInitialData>)command.Arguments["LineInitialData"]);
				}

				// The table opens in the editor unless the caller explicitly passes false.
				bool openTableInEditor = true;
				if (command.Arguments["OpenTableInEditor"] != null)
				{
					openTableInEditor = (bool)command.Arguments["OpenTableInEditor"];
				}

				if (openTableInEditor)
				{
					VatServiceFunctions.SendCommandOpenWatchtable(newWatchTable, command);
				}
			}
			else
			{
				commandResult.ReturnCode = CommandReturnCodes.Aborted;
			}

			return commandResult;
		}

		/// <summary>
		/// Get multilanguage texts for menu entries.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="simpleDescription">Simple description of the command.</param>
		/// <param name="detailedDescription">Detailed description of the command.</param>
		/// <param name="tooltipText">Tool tip for description of the command.</param>
		public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			CheckCommand(command);

			string[] args = new string[1];
			// Before a successful run, for example when the menu is shown, the text previews a
			// unique name derived from the same stem that Execute uses as its default.
			if (command.CommandResult.ReturnCode != CommandReturnCodes.Ok)
			{
				ICoreObject parent = GetSelectedCommandObject(command);
				string nameStem = VatServiceRes.DefaultWatchttableResX + "_1";
				args[0] = CoreObjectFactory.GetUniqueName(parent, nameStem);
			}
			else
			{
				// ReturnValue holds the ICoreObject that Execute stored on success.
				ICoreObject coreObject = (ICoreObject)command.CommandResult.ReturnValue;
				ICoreAttributes coreAttributes =
					(ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes));
				args[0] = coreAttributes.Name;
			}

			simpleDescription = new MultiLanguageString("DescriptionCreateNewTable",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService", args);
			detailedDescription = new MultiLanguageString("DescriptionCreateNewTable",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService",  args);
			tooltipText = new MultiLanguageString("DescriptionCreateNewTable",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService",  args);
		}

		/// <summary>
		/// Is Undo allowed?
		/// </summary>
		/// <param name="command">he command.</param>
		/// <returns>Return Undo behavior</returns>
		public override TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			// There is no local null check; CheckCommand throws ArgumentNullException itself.
			CheckCommand(command);

			return TargetUndoBehavior.Full;
		}

		/// <summary>
		/// Indicates whether a command target is responsible or not for a particular command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>
		/// true if this instance is responsible the specified command; otherwise, false.
		/// </returns>
		public override bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			// Other command IDs throw instead of returning false, so a caller only ever sees true.
			if ("IECPL.VatService.AddNewWatchtable" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}

			return true;
		}

		/// <summary>
		/// Updates the UI of the command
		/// </summary>
		/// <param name="command">The command</param>
		/// <param name="updateUi">The command UI update.</param>
		/// <returns>true if the command should be visible; otherwise, false.</returns>
		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (updateUi == null)
			{
				throw new ArgumentNullException("updateUi");
			}

			CheckCommand(command);
			// The command is disabled by default and enabled only for a single folder-typed core
			// object whose browsable type ends with a watch-tables suffix; it always stays visible
			// because the method returns true.
			updateUi.Enabled = false;
			if ((command.CommandObjects.Count == 1)
			&& (command.CommandObjects[0] as ICoreObject != null)
			&& ((command.CommandObjects[0] as ICoreObject).GetObjectType().IsTypeOf(FolderData.FullName)))
			{
				IBrowsable folder = command.CommandObjects[0] as IBrowsable;

				if (folder != null)
				{
					if ((folder.GetBrowsableType().TypeName.EndsWith(".WatchtablesFolder")) ||
						(folder.GetBrowsableType().TypeName.EndsWith(".WatchtablesFolder.Subfolder")))
					{
						updateUi.Enabled = true;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the required AccessControlProvider operations from a Command.
		/// </summary>
		/// <param name="command">Given command.</param>
		/// <returns>AcpOperation infos for command.</returns>
		public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
		{
			// As an iterator, this body runs only when the result is enumerated, and then it
			// yields exactly one operation.
			AcpRootObject root = AcpRootObjectHelper.GetFromDomainObject(this.GetSelectedCommandObject(command));
			AcpOperation operation = new AcpOperation("Add", "Siemens.Welrator.Lang.Watchtable");
			yield return new AcpOperationInfo(root, operation);
		}

		/// <summary>
		/// Checks a command if argument are OK and absolutelty needed for was implemented
		/// </summary>
		/// <param name="command">The command.</param>
		private static void CheckCommand(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if ("IECPL.VatService.AddNewWatchtable" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
		}

		/// <summary>
		/// Gets the CoreObject of the selected browsable.
		/// </summary>
		/// <param name="command">Command to analyse.</param>
		/// <returns>CoreObject if a CoreObject is selected, otherwise null.</returns>
		private ICoreObject GetSelectedCommandObject(ICommand command)
		{
			ICoreObject coreObject = null;

			if (command != null)
			{
				BrowsableSelection selection = null;
				// A BrowsableSelection is unwrapped to its selected object. If the wrapper's
				// SelectedObject is null, the else branch tries the wrapper itself as an
				// ICoreObject.
				if ((command.CommandObjects != null) && (command.CommandObjects.Count == 1))
				{
					selection = command.CommandObjects[0] as BrowsableSelection;
					if ((selection != null) && (selection.SelectedObject != null))
					{
						coreObject = selection.SelectedObject as ICoreObject;
					}
					else
					{
						coreObject = command.CommandObjects[0] as ICoreObject;
					}
				}
			}
			return coreObject;
		}

		/// <summary>
		/// Fills the table with initial data.
		/// </summary>
		/// <param name="tableCoreObject">The table core object.</param>
		/// <param name="lineInitialData">The line initial data.</param>
		private void FillTable(ICoreObject tableCoreObject, IEnumerable<IVarLineInitialData> lineInitialData)
		{
			if (tableCoreObject == null)
			{
				throw new ArgumentNullException("tableCoreObject");
			}
			if (lineInitialData == null)
			{
				throw new ArgumentNullException("lineInitialData");
			}
			// The type check comes first, so the business-logic cast below is attempted only for
			// var table data.
			if (!tableCoreObject.IsTypeOf(VarTableData.FullName))
			{
				throw new ArgumentException("Given CoreObject must be of type " + VarTableData.FullName, "tableCoreObject");
			}

			var varTable = (VarTable)((IBusinessLogicConnector)tableCoreObject).GetBusinessLogic("PlcLanguages.VatService");
			if (varTable == null)
			{
				throw new ArgumentException("Cannot load business logic object for given CoreObject.", "tableCoreObject");
			}

			// The table is opened when it is not fully initialized, so its line collection and
			// service are ready before lines are written.
			if (!varTable.IsInitializedCompletely)
			{
				varTable.Open();
			}

			// The default value format provider is fetched once and used for every line whose
			// OperandType names a TypeClass.
			var valueFormatProvider = varTable.Service.FormatProviderAccess.DefaultValueFormatProvider;
			foreach (var line in lineInitialData)
			{
				// Each entry is written into whichever line is last in the collection at that
				// moment, at index Count - 1.
				var newLine = (VarLine)varTable.VarLineCollection[varTable.VarLineCollection.Count - 1];

				// Address
				newLine.Properties["Address"].PropertyValue = line.OperandNameOrAddress;

				// Format
				if (!string.IsNullOrEmpty(line.Format))
				{
					// A Format value set here is overwritten below whenever OperandType is also
					// given.
					newLine.Properties["Format"].PropertyValue = line.Format;
				}

				// DisplayFormat will be replaced by OperandType
				if (!string.IsNullOrEmpty(line.OperandType))
				{
					// could be TypeClass or (Elementary)
					var newFormat = Format.HexAndBin.ToString();
					// Enum.IsDefined matches only exact TypeClass member names, so any other
					// string keeps the HexAndBin format.
					if (Enum.IsDefined(typeof(TypeClass), line.OperandType))
					{
						var newTypeClass = (TypeClass)Enum.Parse(typeof(TypeClass), line.OperandType);
						// The DB operand range is always used when asking for the default format
						// of the type class.
						var newRange = OperandRange.DB;
						newFormat = valueFormatProvider.GetDefaultFormatFor(newTypeClass, newRange).ToString();

					}

					newLine.Properties["Format"].PropertyValue = newFormat;
				}

				// Value
				if (!string.IsNullOrEmpty(line.Value))
				{
					// An empty or null Value leaves the line's existing value untouched; Comment
					// below follows the same rule.
					newLine.Properties["Value"].PropertyValue = line.Value;
				}

				// Comment
				if (!string.IsNullOrEmpty(line.Comment))
				{
					newLine.Properties["Comment"].PropertyValue = line.Comment;
				}
			}
		}

		/// <summary>
		/// Both properties are get-only and are assigned once, in the constructor.
		/// </summary>
		private IVatServiceFunctions VatServiceFunctions { get; }
		private IVatCoreObjectFactory CoreObjectFactory { get; }
	}
	#endregion
}
