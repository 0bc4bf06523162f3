using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>When a tag's value is read from the controller (and logged).</summary>
	public enum AcquisitionModes
	{
		NotAcquired,
		OnDemand,
		Cyclic,
		CyclicAndOnDemand,
		CyclicInOperation,
		CyclicLogging,
		ChangeDriven,
		AllChanges,
		AbsoluteValueChange,
		RelativeValueChange,
		Trigger,
		PowerTag,
		AcquisitionMode
	}
}
