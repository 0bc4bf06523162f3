using System;

namespace Simotion.UtahSnapIn
{
	/// <summary>
	/// The workbench host of the HMI snap-in, as the list of integrated projects hands it to the online
	/// manager.
	/// </summary>
	public interface IOEMSnapInHost : Siemens.Welrator.Hmi.Utah.Common.Base.ISnapInHost
	{
	}
}
