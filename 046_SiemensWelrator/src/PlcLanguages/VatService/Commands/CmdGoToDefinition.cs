using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid.Operand;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.VatService.Resource;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	/// <summary>
	/// Processes the command for executing the goto function in a watchtable
	/// </summary>
	internal class CmdGoToDefinition : ICommandTarget
	{
		/// <summary>
		/// Indicates whether a command target is responsible or not for a particular command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>
		/// true if this instance is responsible the specified command; otherwise, false.
		/// </returns>
		bool ICommandTarget.IsResponsible(ICommand command)
		{
			// Unlike the other commands, a mismatch returns false instead of throwing.
			return (command != null) && (command.CommandID == "IECPL.VatService.GotoDefinition");
		}

		/// <summary>
		/// Updates the UI of the command
		/// </summary>
		/// <param name="command">The command</param>
		/// <param name="updateUi">The command UI update.</param>
		/// <returns>true if the command should be visible; otherwise, false.</returns>
		bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			// Returning false hides the command when there is not exactly one selected line.
			if ((command == null) || (updateUi == null)
				|| (command.CommandObjects.Count != 1))
			{
				return false;
			}

			// The command object is cast directly to IVarLineView, so any other object type throws
			// here.
			var coreObject = GetDbOrTagTableCoreObject(((IVarLineView)command.CommandObjects[0]).Line.Address);
			updateUi.Enabled = IsGotoPossible(coreObject);
			return true;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="command">The command command.</param>
		/// <returns>The command result.</returns>
		CommandResult ICommandTarget.Execute(ICommand command)
		{
			if (command == null
				|| (command.CommandObjects.Count != 1))
			{
				return new CommandResult(CommandReturnCodes.InvalidArguments);
			}

			var coreObject = GetDbOrTagTableCoreObject(((IVarLineView)command.CommandObjects[0]).Line.Address);
			if (coreObject == null)
			{
				return new CommandResult(CommandReturnCodes.Failed);
			}

			var commandProcessor = command.WorkingContext.DlcResolver.Get<ICommandProcessor>();
			// Navigation is delegated to the generic EditObject command, which opens the data
			// block or tag table in its own editor.
			ICommand goToCommand = commandProcessor.CreateCommand("Application.EditObject", new[] { coreObject });
			commandProcessor.Execute(goToCommand);

			// The result of the delegated command is passed through, so callers see the editor's
			// return code.
			return goToCommand.CommandResult;
		}

		/// <summary>
		/// Checks whether the goto operation is possible on this CoreObject
		/// </summary>
		/// <param name="coreObject">The command command.</param>
		/// <returns>Is goto possible.</returns>
		private bool IsGotoPossible(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				return false;
			}

			bool isDataBlock = coreObject.IsDataBlockData();
			bool isTagTable = coreObject.IsTypeOf(EAMTZTagTableData.FullName);
			return isDataBlock || isTagTable;
		}

		/// <summary>
		/// Gets the data block or tag table core object.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <returns>Data block or tag table core object.</returns>
		private ICoreObject GetDbOrTagTableCoreObject(IVarAddress address)
		{
			if (address == null)
			{
				return null;
			}

			// A data block is preferred over a tag table. A UDT returned by the lookup is not a
			// data block and falls through to the tag check.
			var dataBlockCoreObject = GetDatablockCoreObject(address);
			if ((dataBlockCoreObject != null) && dataBlockCoreObject.IsDataBlockData())
			{
				return dataBlockCoreObject;
			}

			if (address.Tag != null)
			{
				var iblTag = (address.Tag as ICoreObject).GetService<IBLTag>();
				// A tag that does not expose IBLTag yields null and disables the goto.
				return iblTag == null ? null : iblTag.TagTable;
			}

			// At this point the object is either null or a non-data-block such as a UDT, which
			// IsGotoPossible then rejects.
			return dataBlockCoreObject;
		}

		/// <summary>
		/// Gets the datablock core object.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <returns>Datablock or Udt core object.</returns>
		private ICoreObject GetDatablockCoreObject(IVarAddress address)
		{
			// Idents in the error state are never resolved, so lines with invalid operands cannot
			// navigate.
			if ((address.Ident != null) && address.Ident.IdentState != IdentState.Error)
			{
				ICoreObject dataBlockCoreObject = address.As<IVarAddressDataBlockOrUdtProvider>().GetDataBlockOrUdtCoreObject();
				if (dataBlockCoreObject == null)
				{
					// Only when the address provider finds nothing is the ident tried as a type
					// operand, whose block is used instead.
					var typeOperand = address.Ident as ITypeOperand;
					if (typeOperand == null)
					{
						return null;
					}
					dataBlockCoreObject = typeOperand.GetBlock();
				}
				return dataBlockCoreObject;
			}
			return null;
		}

		/// <summary>
		/// Gets the undo behavior for this command target.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>Return the undo behavior of this command target</returns>
		TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
		{
			// Navigation changes no data, so it takes no part in undo.
			return TargetUndoBehavior.None;
		}

		/// <summary>
		/// Generates a macro for the command, if possible and appropriate. We don't generate macros for goto
		/// </summary>
		/// <param name="command">The command command.</param>
		/// <returns>The macro.</returns>
		string ICommandTarget.CreateMacro(ICommand command)
		{
			return null;
		}

		/// <summary>
		/// Get multilanguage texts for menu entries.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="simpleDescription">Simple description of the command.</param>
		/// <param name="detailedDescription">Detailed description of the command.</param>
		/// <param name="tooltipText">Tool tip for description of the command.</param>
		void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			// No menu texts are supplied; all three out values are null.
			MultiLanguageString mlsDescription = null;
			tooltipText = null;
			simpleDescription = detailedDescription = mlsDescription;
		}
	}
}
