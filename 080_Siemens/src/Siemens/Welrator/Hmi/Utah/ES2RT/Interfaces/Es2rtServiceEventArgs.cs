using System;

namespace Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces
{
	/// <summary>Tells of a finished compilation: whether it succeeded.</summary>
	public class Es2rtServiceEventArgs : EventArgs
	{
		public Es2rtServiceEventArgs(bool result)
		{
			Result = result;
		}

		public bool Result { get; }
	}
}
