using System;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
	/// <summary>
	/// The table view of a screen, the parent of its table columns: where its columns take their
	/// values from (a tag at a pulse, or a log's entries) and the pulse. Its columns read both from
	/// it and follow a change of the source type.
	/// </summary>
	public class TableView : HmiObject
	{
		private TableColumnType sourceType = TableColumnType.PulseTriggeredRealTime;
		private decimal pulse = Decimal.One;

		/// <summary>Where the view's columns take their values from.</summary>
		[DefaultValue(typeof(TableColumnType), "PulseTriggeredRealTime")]
		public TableColumnType SourceType
		{
			get { return this.sourceType; }
			set
			{
				if (this.sourceType != value)
				{
					TableColumnType oldType = this.sourceType;
					this.sourceType = value;
					this.OnObjectChanged("SourceType", oldType);
				}
			}
		}

		/// <summary>The pulse (in seconds) at which the columns of a real-time view read their tags.</summary>
		[DefaultValue(typeof(decimal), "1")]
		public decimal Pulse
		{
			get { return this.pulse; }
			set
			{
				if (this.pulse != value)
				{
					decimal oldPulse = this.pulse;
					this.pulse = value;
					this.OnObjectChanged("Pulse", oldPulse);
				}
			}
		}
	}
}
