using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The manager of the HMI objects of one type in a project.
	/// </summary>
	public interface IHmiObjects
	{
		IHmiObject GetHmiObject(Guid id);
	}
}
