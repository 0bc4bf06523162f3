using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>The project's pool of what its managers tell of the types they manage.</summary>
	public interface IInfoPool
	{
		/// <summary>How objects of the type show in the project tree.</summary>
		NodePoolInfo GetNodeInfoFromInfoPool(Type hmiType);

		/// <summary>How the object (e.g. a folder) shows in the project tree.</summary>
		NodePoolInfo GetNodeInfoFromInfoPool(IHmiObject hmiObject, IContext context);

		/// <summary>What the manager of the type was set up with, by name.</summary>
		IDictionary GetManagerInformation(Type hmiType);
	}
}
