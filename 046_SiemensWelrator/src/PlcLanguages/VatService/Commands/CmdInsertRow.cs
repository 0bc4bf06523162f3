using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Resource;
using Arguments = System.Collections.Generic.IDictionary<string, object>;

// Alias:
using VatServiceRes = Siemens.Welrator.PlcLanguages.VatService.Resource.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Resource;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	#region CmdInsertRow

	/// <summary>
	///  Processes a command for inserting a new row
	/// </summary>
	internal class CmdInsertRow : CommandBaseAddLine
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="service"></param>
		public CmdInsertRow(IVatService service)
			: base(service)
		{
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
			// A foreign command ID throws rather than returning false, so this target must only be
			// registered for InsertRow.
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if ("IECPL.VatService.InsertRow" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}

			return true;
		}

		/// <summary>
		/// Gets real insert position.
		/// </summary>
		/// <param name="linesSelection">The lines selection.</param>
		/// <returns>Real insert position.</returns>
		internal override int GetInsertPosition(IList<VarLine> linesSelection)
		{
			// The row is inserted above the topmost selected line; for selected lines 4 and 9 the
			// position is 4. An empty list would make Min throw.
			var insertPos = linesSelection.Cast<VarLine>().Select(line => line.LineNum).Min();
			return insertPos;
		}

		/// <summary>
		/// Gets the resources for the command descriptions.
		/// </summary>
		/// <param name="simpleDescription">Simple description of the command.</param>
		/// <param name="detailedDescription">Detailed description of the command.</param>
		/// <param name="tooltipText">Tool tip for description of the command.</param>
		internal override void GetDescriptionResources(out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = new MultiLanguageString("DescriptionInsertRow",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
			detailedDescription = new MultiLanguageString("DescriptionInsertRow",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
			tooltipText = new MultiLanguageString("DescriptionInsertRow",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
		}

		/// <summary>
		/// Checks the command for validity.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <exception cref="VatServiceInvalidOperationException"> Command is not supported.</exception>
		internal override void CheckCommand(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if ("IECPL.VatService.InsertRow" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			// Without command objects there is no selection to derive a position from, so the
			// command is refused here.
			if (command.CommandObjects == null || command.CommandObjects.Count == 0)
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
		}
	}
	#endregion
}
