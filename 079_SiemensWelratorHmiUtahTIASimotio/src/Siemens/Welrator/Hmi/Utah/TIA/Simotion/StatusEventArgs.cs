using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The result code a command finished with (see <see cref="ErrorCodes"/>).</summary>
	public class StatusEventArgs : EventArgs
	{
		private readonly uint status;

		public StatusEventArgs(uint status)
		{
			this.status = status;
		}

		public uint Status
		{
			get { return this.status; }
		}
	}
}
