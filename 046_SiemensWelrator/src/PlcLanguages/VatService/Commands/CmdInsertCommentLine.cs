using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Resource;
using Arguments = System.Collections.Generic.IDictionary<string, object>;

// Alias:
using VatServiceRes = Siemens.Welrator.PlcLanguages.VatService.Resource.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Resource;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	#region CmdInsertCommentLine

	/// <summary>
	/// Processes a command for inserting a new comment line
	/// </summary>
	sealed internal class CmdInsertCommentLine : CommandBaseAddLine
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="service"></param>
		public CmdInsertCommentLine(IVatService service)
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
			// registered for InsertCommentLine.
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if ("IECPL.VatService.InsertCommentLine" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}

			return true;
		}

		/// <summary>
		/// Inserts the new line.
		/// </summary>
		/// <param name="lineCollection">The line collection.</param>
		/// <param name="insertPos">The insert position.</param>
		/// <returns>The new line.</returns>
		protected internal override IVarLine InsertNewLine(IVarLineCollection lineCollection, int insertPos)
		{
			// The true argument marks the inserted line as a comment line; everything else in the
			// flow comes from CommandBaseAddLine.
			IVarLine comment = lineCollection.InsertNewVarLineAt(insertPos, true);
			return comment;
		}

		/// <summary>
		/// Gets real insert position.
		/// </summary>
		/// <param name="linesSelection">The lines selection.</param>
		/// <returns>Real insert position.</returns>
		internal override int GetInsertPosition(IList<VarLine> linesSelection)
		{
			// The new line goes before the topmost selected line; for example, a selection of
			// lines 7, 3 and 5 inserts at 3. Min throws on an empty list, which CheckCommand
			// excludes only for the command objects, not for this list.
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
			simpleDescription = new MultiLanguageString("DescriptionInsertCommentLine",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
			detailedDescription = new MultiLanguageString("DescriptionInsertCommentLine",
				"Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
			tooltipText = new MultiLanguageString("DescriptionInsertCommentLine",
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
			if ("IECPL.VatService.InsertCommentLine" != command.CommandID)
			{
				throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
			}
			// An empty selection is rejected up front, since there is no position to insert at.
			if (command.CommandObjects == null || command.CommandObjects.Count == 0)
			{
				throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
			}
		}
		#endregion
	}
}
