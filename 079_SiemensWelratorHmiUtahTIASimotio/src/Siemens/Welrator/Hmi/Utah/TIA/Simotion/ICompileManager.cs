using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>Compiles the HMI devices in the motion-control workbench.</summary>
	public interface ICompileManager
	{
		/// <summary>Checks the consistency of the HMI project; whether it is consistent.</summary>
		bool CheckConsistence();
	}
}
