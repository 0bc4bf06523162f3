using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>The manager of the theme colours of a project.</summary>
	public interface IHmiThemeColorManager : IHmiObjects
	{
		IEnumerable<IHmiThemeColor> AvailableThemeColors { get; }
	}
}
