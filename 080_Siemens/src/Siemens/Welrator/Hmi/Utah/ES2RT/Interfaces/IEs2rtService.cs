using System;

using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces
{
	/// <summary>
	/// Compiles a device's configuration into its runtime data, telling of its progress and of the
	/// runtime objects' saving when it is done.
	/// </summary>
	public interface IEs2rtService
	{
		/// <summary>Progress of the compilation, in percent.</summary>
		event Es2rtStatusEventHandler Es2rtServiceStatus;

		/// <summary>The runtime objects are saved (with whether they linked).</summary>
		event Es2rtSaveFinishedEventHandler Es2rtSaveFinished;

		/// <summary>The compilation started by FinalizeTargetDevice(bool, Guid[]) is done (with its result).</summary>
		event Es2rtServiceEventHandler Es2rtServiceComplete;

		/// <summary>Compiles the devices of the given ids (all of each where rebuild is set); Es2rtServiceComplete tells the end.</summary>
		void FinalizeTargetDevice(bool rebuild, Guid[] deviceIds);

		/// <summary>Empties the compiler's output.</summary>
		void ClearOutput();

		/// <summary>Compiles what changed on the device (on the current one, where it is null).</summary>
		void FinalizeTargetDevice(IHmiDevice targetDevice);

		/// <summary>Compiles all of the device (of the current one, where it is null).</summary>
		void RebuildTargetDevice(IHmiDevice targetDevice);

		/// <summary>Stops the running compilation.</summary>
		void Aborted();

		/// <summary>The folder the runtime objects of the compilation are written to.</summary>
		string TargetPathName { get; }
	}
}
