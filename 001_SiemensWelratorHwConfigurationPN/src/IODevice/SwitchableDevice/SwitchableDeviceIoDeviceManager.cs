using System;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice
{
	/// <summary>
	/// Manages the IO Device operations for S-devices and real switchable devices.
	/// Responsibilities:
	///		- Listens to PN IO OperatingMode has been changed event
	///		- Direct operation handling based on the event data.
	/// </summary>
	/// <seealso cref="Siemens.Welrator.HwConfiguration.Basics.Basics.DlcBase" />
	/// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SwitchableDevice.ISwitchableDeviceIoDeviceManager" />
	internal class SwitchableDeviceIoDeviceManager : DlcBase, ISwitchableDeviceIoDeviceManager
	{
		#region IDlc Members

		/// <summary>
		/// Attaches the IDlc to a context
		/// </summary>
		/// <param name="workingContext">The new context IDlc should to attach to.</param>
		/// <returns><c>true</c> on success, otherwise <c>false</c></returns>
		public override bool Attach(IWorkingContext workingContext)
		{
			// Created before base.Attach so the factory exists whenever the manager is attached. A
			// call to OnPnIoOperatingModeChanged before Attach would meet a null factory.
			m_OperatingModeChangeStrategyFactory = new OperatingModeChangeStrategyFactory();

			return base.Attach(workingContext);
		}

		/// <summary>
		/// Creates a clone of the dlc for the specified workingContext
		/// </summary>
		/// <param name="workingContext">The working context of the clone.</param>
		/// <returns>The cloned dlc.</returns>
		public override IDlc Clone(IWorkingContext workingContext)
		{
			// Builds a fresh instance instead of copying fields. Attach gives the clone its own
			// factory. Attach's result is not checked.
			SwitchableDeviceIoDeviceManager clone = new SwitchableDeviceIoDeviceManager();
			clone.Attach(workingContext);
			return clone;
		}

		#endregion IDlc Members

		#region ISwitchableDeviceIoDeviceManager Members

		/// <summary>
		/// PN IO operating mode change callback handle the operation of changing into the new operatong mode.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		/// <param name="pnIoOperatingMode">The new operating mode.</param>
		/// <exception cref="ArgumentNullException"><paramref name="interfaceSubmodule"/> is <see cref="null" />.</exception>
		public void OnPnIoOperatingModeChanged(ICoreObject interfaceSubmodule, PnIoOperatingMode pnIoOperatingMode)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException(nameof(interfaceSubmodule));
			}

			// A new wrapper is made for each change. It holds only the submodule, so nothing
			// carries over between calls.
			var strategy = m_OperatingModeChangeStrategyFactory.Create(
				pnIoOperatingMode,
				new InterfaceSubmoduleWrapper(interfaceSubmodule));

			// When the factory returns no strategy for a mode, the change is ignored without
			// error.
			strategy?.HandleChange();
		}

		#endregion

		#region Fields

		private IOperatingModeChangeStrategyFactory m_OperatingModeChangeStrategyFactory;

		#endregion
	}
}
