using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>The manager of the projects of a context.</summary>
	public interface IProjectManager
	{
		/// <summary>The main project (null while none is open).</summary>
		IHmiObject GetMainProject();
	}
}
