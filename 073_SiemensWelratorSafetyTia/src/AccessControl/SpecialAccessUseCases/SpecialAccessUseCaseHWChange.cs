namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using Automation.CommonServices;
using Interface.FOM;
using System.Collections.Generic;
using System.Linq;
using Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

/// <summary>
/// Use case for HW config changes where Command.CommandObjects are retrieved differently.
/// </summary>
internal class SpecialAccessUseCaseHWChange : SpecialAccessUseCaseBase
{
	private readonly IEnumerable<string> m_ResponsibleCommands = new[]
	{
		"Hwcn.Application.ChangeDeviceType.ShowDialog"
	};

	internal SpecialAccessUseCaseHWChange(IFailsafeObjectFactory failsafeObjectFactory, IHwcnInfo hwcnInfo)
		: base(failsafeObjectFactory, hwcnInfo)
	{
	}

	/// <summary>
	/// Determines whether concrete use case is responsible for given command to check with UMAC.
	/// </summary>
	/// <param name="command">The command to check.</param>
	/// <returns>
	///   <c>true</c> if concrete use case knows the given command.
	/// </returns>
	public override bool IsResponsible(ICommand command)
	{
		return m_ResponsibleCommands.Any(t => t.Equals(command.CommandID));
	}

	/// <summary>
	///  gets the touched nodes (<see cref="IFCpu"/>) from the command object.
	///  This implementation is only a standard workaround for some commands.
	/// </summary>
	/// <param name="incomingCommand">the targeted command</param>
	/// <param name="affectedPlcs">A collection of <see cref="IFCpu"/> the command affects.</param>
	/// <returns>
	///   <c>true</c> if plcs were successfully determined; otherwise, <c>false</c>.
	/// </returns>
	public override bool TryGetAffectedPlcsFromCommand(ICommand incomingCommand, out IEnumerable<IFCpu> affectedPlcs)
	{
		affectedPlcs = ExtractFPlcsFromCommand(incomingCommand);
		return affectedPlcs.Any();
	}

	private IEnumerable<IFCpu> ExtractFPlcsFromCommand(ICommand command)
	{
		var foundPlcList = new List<IFCpu>();

		// Unlike the delete use case, duplicates are kept here, so the same CPU can appear more
		// than once.
		if (command.CommandObjects != null)
		{
			
			foreach (var obj in command.CommandObjects)
			{
				if (TryGetCoreObjectFromCommandObject(obj, out var coreObject))
				{
					// A directly selected CPU is preferred, then a module's CPU, then the CPU
					// assigned to the enclosing device or rack.
					if (TryCreateFCpu(coreObject, out var controllerTarget))
					{
						foundPlcList.Add(controllerTarget);
						continue;
					}
					
					if (TryGetControllerTargetFromModule(coreObject, out var controllerTargetFromModule))
					{
						foundPlcList.Add(controllerTargetFromModule);
						continue;
					}

					if (TryGetControllerTargetFromWrappingDevice(coreObject, out var controllerTargetFromWrappingDevice))
					{
						foundPlcList.Add(controllerTargetFromWrappingDevice);
					}
				}
			}
		}

		return foundPlcList;
	}
}
