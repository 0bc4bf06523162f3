using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import
{
	/// <summary>
	/// The HMI project's proxy of a controller (the global S7 HMI proxy, one per controller object id),
	/// under which the controller's symbols are built.
	/// </summary>
	public interface IS7HmiProxy
	{
	}
}
