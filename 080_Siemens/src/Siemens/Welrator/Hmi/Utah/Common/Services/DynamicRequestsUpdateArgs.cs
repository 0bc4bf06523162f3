using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The dynamics ask the property view to be built again for the current selection.
	/// </summary>
	public class DynamicRequestsUpdateArgs : EventArgs
	{
	}
}
