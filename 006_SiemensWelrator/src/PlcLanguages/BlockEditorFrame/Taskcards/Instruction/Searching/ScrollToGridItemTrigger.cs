/*
 * Builds a grid scroll command once and runs it each time a search result is invoked. The
 * constructor fills the command's arguments and target from the navigation path, the optional
 * column and the grid. Execute sends that same command object to the processor on every call. It
 * moves keyboard focus to the grid only when the command succeeds.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	internal class ScrollToGridItemTrigger : ICommandTrigger
	{
		private readonly ICommandProcessor m_CommandProcessor;
		private readonly IDomainGrid m_Grid;
		private readonly ICommand m_Command;

		public ScrollToGridItemTrigger(
			ICommandProcessor commandProcessor,
			DomainGrid grid,
			string[] navigationPath,
			string column)
		{
			if (commandProcessor == null)
			{
				throw new ArgumentNullException(nameof(commandProcessor));
			}

			if (grid == null)
			{
				throw new ArgumentNullException(nameof(grid));
			}

			if (navigationPath == null)
			{
				throw new ArgumentNullException(nameof(navigationPath));
			}

			m_CommandProcessor = commandProcessor;
			m_Grid = grid;

			// Built once here and reused on every Execute. A null column leaves the column
			// argument unset, so the command gets no column at all.
			m_Command = commandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");
			m_Command.Arguments["GridItem"] = navigationPath;
			if (column != null)
			{
				m_Command.Arguments["GridColumn"] = column;
			}
			m_Command.Arguments["SetSelection"] = "true";
			m_Command.Arguments["RequiresInputValidation"] = false;
			m_Command.CommandTarget = grid;
		}

		public CommandResult Execute()
		{
			var command = m_CommandProcessor.Execute(m_Command);

			if (command.CommandResult.ReturnCode == CommandReturnCodes.Ok)
			{
				m_Grid.GetBaseControl().Focus();
			}

			return command.CommandResult;
		}

		/// <summary>
		/// Joins the stored path with semicolons, so a path of "A", "B" shows as "A;B". A path
		/// argument that is not a string array gives an empty string.
		/// </summary>
		public override string ToString()
		{
			var navigationPath = m_Command.Arguments["GridItem"] as string[];

			if (navigationPath != null)
			{
				return string.Join(";", navigationPath);
			}

			return string.Empty;
		}
	}
}
