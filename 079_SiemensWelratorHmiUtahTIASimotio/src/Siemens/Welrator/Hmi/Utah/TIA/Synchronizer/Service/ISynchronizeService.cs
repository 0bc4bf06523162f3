using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Service
{
	/// <summary>The service that keeps the HMI tags in step with the controllers' symbols.</summary>
	public interface ISynchronizeService
	{
		/// <summary>Ends the synchronisation and lets go of what it holds.</summary>
		void Close();
	}
}
