using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A part of the motion link that the snap-in connects to the motion-control workbench once it is
	/// there, and disconnects when it goes.
	/// </summary>
	public interface IOEMConnection
	{
		void Connect(IOEMSimotion simotion);

		void Disconnect();

		bool IsConnected { get; }
	}
}
