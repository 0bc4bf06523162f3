/*
 * Supplies a number adapter's inputs: the safety view, the hardware and safety block ranges,
 * minimum and maximum command ids, system-range mode, and a hardware-range check.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
	internal interface INumberAdapterInfo
	{
		ISafetyView SafetyView { get; }
		BlockRange HardwareBlockRange { get; }
		BlockRange SafetyBlockRange { get; }
		string MaximumTiaCommandId { get; }
		string MinimumTiaCommandId { get; }
		bool IsInSystemRangeMode { get; }
		IPropertyAdapter NumberBehaviorAdapter { get; }

		bool IsInHardwareRange(int value);
	}
}
