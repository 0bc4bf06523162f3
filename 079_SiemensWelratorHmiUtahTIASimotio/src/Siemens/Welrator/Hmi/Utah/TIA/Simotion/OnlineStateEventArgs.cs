using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The online state an HMI device reached.</summary>
	public class OnlineStateEventArgs : EventArgs
	{
		private readonly DeviceOnlineState state;
		private readonly Guid device;

		public OnlineStateEventArgs(DeviceOnlineState state, Guid device)
		{
			this.state = state;
			this.device = device;
		}

		public DeviceOnlineState State
		{
			get { return this.state; }
		}

		/// <summary>The tree item of the device.</summary>
		public Guid Device
		{
			get { return this.device; }
		}
	}
}
