namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using System.Collections.Generic;
using Automation.CommonServices;

/// <summary>
/// Determines special commands to obtain rights of a specific <see cref="ICommand"/>.
/// </summary>
internal class SpecialCommandDeterminer : ISpecialCommandDeterminer
{
	/// <inheritdoc />
	public bool IsPasswordSuppressedCommandId(ICommand command)
	{
		// The comparison uses the default string comparer of the set, so it is exact and
		// case-sensitive.
		return m_PasswordSuppressedCommands.Contains(command.CommandID);
	}

	private readonly HashSet<string> m_PasswordSuppressedCommands = new HashSet<string>()
	{
		"IECPL.BlockEditorFrame.CheckAndAdaptIdents"
	};
}
