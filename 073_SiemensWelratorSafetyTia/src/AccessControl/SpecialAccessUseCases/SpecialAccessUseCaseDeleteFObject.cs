namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

/// <summary>
/// Use case for determining the touched fCpus when deleting fObjects on core level such as a folder instead of the deletion command on fObject level.
/// </summary>
internal partial class SpecialAccessUseCaseDeleteFObject : SpecialAccessUseCaseBase
{
    private readonly IEnumerable<string> m_ResponsibleCommands = new[]
    {
        "Common.Delete",
        "Application.Delete"
    };

	internal SpecialAccessUseCaseDeleteFObject(IFailsafeObjectFactory failsafeObjectFactory, IHwcnInfo hwcnInfo)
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
        // The command ID must match exactly and is case-sensitive, so other spellings of the
        // delete commands are not handled here.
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

        // A command without objects affects no controller, so it gives an empty result and the
        // caller gets false.
        if (command.CommandObjects == null)
        {
            return foundPlcList.Distinct();
        }

        foreach (var obj in command.CommandObjects)
        {
            if (TryGetCoreObjectFromCommandObject(obj, out var coreObject))
            {
                // The checks run from most specific to most general, and the first match ends the
                // search for that object, so a CPU is never also treated as a device or folder.
                if (FailsafeObjectFactory.TryCreate(coreObject, out IFCpu cpu))
                {
                    foundPlcList.Add(cpu);
                    continue;
                }

                if (FailsafeObjectFactory.TryCreate(coreObject, out IFDeviceDataBase controller))
                {
                    foundPlcList.AddRange(controller.FCpus);
                    continue;
                }

                if (TryGetControllerTargetFromModule(coreObject, out var controllerTargetCore))
                {
                    foundPlcList.Add(controllerTargetCore);
                    continue;
                }

                // Folders contribute every controller in all devices nested below them.
                if (FailsafeObjectFactory.TryCreate(coreObject, out IFolder folder))
                {
                    foundPlcList.AddRange(GetFCpusFromFolder(folder));
                }
                else if (FailsafeObjectFactory.TryCreate(coreObject, out IUdt udt) && TryCreateFCpu(obj, udt, command, out var fCpuFromUdt))
                {
                    foundPlcList.Add(fCpuFromUdt);
                }
            }
        }

        // Distinct removes CPUs reached more than once, for example through a folder and a direct
        // selection in the same command.
        return foundPlcList.Distinct();
    }

    private static List<IFCpu> GetFCpusFromFolder(IFolder folder)
    {
        var foundPlcList = new List<IFCpu>();
        foreach (var device in folder.ContainedDevicesDeep)
        {
            foundPlcList.AddRange(device.FCpus);
        }
        return foundPlcList;
    }

    private bool TryCreateFCpu(object commandObj, IUdt udt, ICommand command, out IFCpu fCpu)
    {
        fCpu = null;

        // Interface grid objects for which IsCommandObjResponsible is true are skipped, so they do
        // not report the UDT's CPU.
        if (commandObj is IInterfaceGridObject interfaceGridObject && IsCommandObjResponsible(commandObj, command))
        {
            return false;
        }

        if (!udt.IsFailsafeCompliant)
        {
            return false;
        }

        var cpu = udt.Cpu as IFCpu;
        if (cpu == null)
        {
            return false;
        }

        fCpu = cpu;
        return true;
    }
}
