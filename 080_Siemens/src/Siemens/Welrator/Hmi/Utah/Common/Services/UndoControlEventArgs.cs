using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The arguments of the event "UndoControl": undo is switched off (Disable) or on again.
	/// </summary>
	public class UndoControlEventArgs : EventArgs
	{
		public UndoControlEventArgs(bool disable)
		{
			this.Disable = disable;
		}

		public bool Disable { get; }
	}
}
