using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The snap-in's way into the HMI application: the context its services are had from.</summary>
	public interface IUtahInterfaces
	{
		IContext ApplicationContext { get; }
	}
}
