namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using System.Linq;
using Automation.ObjectFrame;
using Automation.ObjectFrame.DomainModel;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Safety.Interface.Utilities;

/// <summary>
/// Base class that provides already implemented methods for derived classes.
/// </summary>
internal abstract class SpecialAccessUseCaseBase : ISpecialAccessUseCase
{
	/// <summary>
	/// Creates the special access use case base.
	/// </summary>
	/// <param name="failsafeObjectFactory">The failsafe object factory.</param>
	/// <param name="hwcnInfo">The hw cn information.</param>
	internal SpecialAccessUseCaseBase(IFailsafeObjectFactory failsafeObjectFactory, IHwcnInfo hwcnInfo)
	{
		FailsafeObjectFactory = failsafeObjectFactory;
		HwcnInfo = hwcnInfo;
	}

	/// <summary>
	/// Gets the failsafe object factory.
	/// </summary>
	/// <value>
	/// The failsafe object factory.
	/// </value>
	protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

	/// <summary>
	/// Gets the hw cn information.
	/// </summary>
	/// <value>
	/// The hw cn information.
	/// </value>
	protected IHwcnInfo HwcnInfo { get; }
	
	/// <summary>
	/// Determines whether concrete use case is responsible for given command to check with UMAC.
	/// </summary>
	/// <param name="command">The command to check.</param>
	/// <returns>
	///   <c>true</c> if concrete use case knows the given command.
	/// </returns>
	public abstract bool IsResponsible(ICommand command);

	/// <summary>
	///  gets the touched nodes (<see cref="IFCpu"/>) from the command object.
	///  This implementation is only a standard workaround for some commands.
	/// </summary>
	/// <param name="incomingCommand">the targeted command</param>
	/// <param name="affectedPlcs">A collection of <see cref="IFCpu"/> the command affects.</param>
	/// <returns>
	///   <c>true</c> if plcs were successfully determined; otherwise, <c>false</c>.
	/// </returns>
	public abstract bool TryGetAffectedPlcsFromCommand(ICommand incomingCommand, out IEnumerable<IFCpu> affectedPlcs);

	/// <summary>
	/// Returns the controller target that might be contained in the command arguments.
	/// </summary>
	/// <param name="command">The command to scan.</param>
	/// <param name="fCpu">A nullable <see cref="IFCpu"/>.</param>
	/// <returns>True if a <see cref="IFCpu"/> could be found.</returns>
	protected bool TryGetControllerTargetCoreFromCommandArguments(ICommand command, out IFCpu fCpu)
	{
		// The out value stays null when no known key is present, so the return value alone tells
		// the caller whether a controller was found.
		fCpu = null;

		// Keys are tried in this order and only the first present one is used, so a command
		// carrying both ControllerTarget and FCpu resolves through ControllerTarget.
		if (command.Arguments.AllKeys.Contains("ControllerTarget"))
		{
			// The factory result is ignored here because fCpu stays null on failure and the final
			// null check decides the return value.
			FailsafeObjectFactory.TryCreate((ICoreObject)command.Arguments["ControllerTarget"], out fCpu);
		}
		else if (command.Arguments.AllKeys.Contains("FCpu"))
		{
			fCpu = (IFCpu)command.Arguments["FCpu"];
		}
		else if (command.Arguments.AllKeys.Contains("Communication"))
		{
			fCpu = ((IFCommunication)command.Arguments["Communication"]).FCpu;
		}

		return fCpu != null;
	}

	/// <summary>
	/// Creates the failsafe CPU.
	/// </summary>
	/// <param name="coreObject">The core object.</param>
	/// <param name="fCpu">The failsafe cpu.</param>
	/// <returns>true if a failsafe CPU object could be retrieved otherwise false</returns>
	protected bool TryCreateFCpu(ICoreObject coreObject, out IFCpu fCpu)
	{
		return FailsafeObjectFactory.TryCreate(coreObject, out fCpu);
	}

	/// <summary>
	/// Tries the get controller target from wrapping device.
	/// </summary>
	/// <param name="coreObject">The core object.</param>
	/// <param name="fCpu">The FCpu if found.</param>
	/// <returns>true if a FCPU could be found otherwise false</returns>
	protected bool TryGetControllerTargetFromWrappingDevice(ICoreObject coreObject, out IFCpu fCpu)
	{
		// Only whole devices, or device items that are racks, are asked for an assigned controller
		// target; other device items fall through to false.
		if (coreObject.IsTypeOf(typeof(DeviceData)) || (coreObject.IsTypeOf(typeof(DeviceItemData)) && HwcnInfo.IsRack(coreObject)))
		{
			var coTemp = HwcnInfo.GetAssignedControllerTarget(coreObject);
			if (coTemp != null)
			{
				return TryCreateFCpu(coTemp, out fCpu);
			}
		}

		fCpu = null;
		return false;
	}

	/// <summary>
	/// Gets the controller target from module.
	/// </summary>
	/// <param name="coreObject">The core object.</param>
	/// <param name="fCpu">The failsafe cpu.</param>
	/// <returns>true if a important failsafe CPU could be found otherwise false</returns>
	protected bool TryGetControllerTargetFromModule(ICoreObject coreObject, out IFCpu fCpu)
	{
		if (HwcnInfo.IsModule(coreObject))
		{
			// The module itself is checked first, and linked device items are searched only when
			// it has no failsafe module.
			if (CheckCoreObjectIsFModuleRelated(coreObject, out fCpu))
			{
				return true;
			}

			var deviceItems = HwcnInfo.GetLinkedDeviceItems(coreObject);

			// The first linked item that gives a failsafe module wins, so later items are never
			// looked at.
			foreach (var deviceItem in deviceItems)
			{
				if (CheckCoreObjectIsFModuleRelated(deviceItem, out fCpu))
				{
					return true;
				}
			}
		}

		fCpu = null;
		return false;
	}

	private bool CheckCoreObjectIsFModuleRelated(ICoreObject coreObject, out IFCpu fCpu)
	{
		fCpu = null;

		if (FailsafeObjectFactory.TryCreate(coreObject, out IFModule module))
		{
			// Reading FCpu can throw a NullReferenceException when the module has no controller
			// behind it, which is treated as not related.
			try
			{
				var important = module.FCpu;
				fCpu = important;
				return true;
			}
			catch (System.NullReferenceException)
			{
				return false;
			}
		}

		return false;
	}

	/// <summary>
	/// Gets the core object from command object.
	/// </summary>
	/// <param name="obj">The obj.</param>
	/// <param name="coreObject">The core object.</param>
	/// <returns>true if the object can be retrieved otherwise false</returns>
	protected bool TryGetCoreObjectFromCommandObject(object obj, out ICoreObject coreObject)
	{
		// Command objects that are not service providers, or that offer no ICoreObject service,
		// give false instead of throwing.
		var serviceProvider = obj as System.IServiceProvider;
		coreObject = serviceProvider?.GetService(typeof(ICoreObject)) as ICoreObject;

		return coreObject != null;
	}
}
