using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
	/// <summary>
	/// Holds information about an item of a Variable Table being monitored.
	/// </summary>
	public interface IVatMonitorItem
	{
		/// <summary>
		/// The operand of this monitor item.
		/// </summary>
		IVatOperand Operand { get; }

		/// <summary>
		/// The current value of monitoring.
		/// </summary>
		string MonitorValue { get; }

		/// <summary>
		/// Gets the status information of the last monitored value.
		/// </summary>
		IVatValueStatus Status { get; }

		/// <summary>
		/// Occurs when the value or status of a monitor item changed.
		/// </summary>
		event MonitorItemChanged Changed;
	}
}
