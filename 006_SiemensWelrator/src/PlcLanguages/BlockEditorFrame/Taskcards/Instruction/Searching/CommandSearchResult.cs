/*
 * Wraps a command trigger as a search result, so invoking the result executes the trigger and
 * discards the command result it returns.
 */
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	[DebuggerDisplay("{m_Trigger.ToString()}")]
	internal class CommandSearchResult : SearchResult
	{
		private readonly ICommandTrigger m_Trigger;

		public CommandSearchResult(ICommandTrigger trigger)
		{
			m_Trigger = trigger;
		}

		public override void Invoke()
		{
			m_Trigger.Execute();
		}
	}
}
