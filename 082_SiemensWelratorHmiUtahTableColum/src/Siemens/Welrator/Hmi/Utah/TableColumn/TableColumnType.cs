using System;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
	/// <summary>Where the values of a table view's column come from.</summary>
	public enum TableColumnType
	{
		Tag,
		Expression,
		Archive,
		PulseTriggeredRealTime
	}
}
