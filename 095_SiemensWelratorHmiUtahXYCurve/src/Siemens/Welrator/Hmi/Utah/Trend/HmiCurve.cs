using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Curve;

namespace Siemens.Welrator.Hmi.Utah.Trend
{
	/// <summary>A curve of a trend view: the tag or log entry it shows and its place among the view's curves.</summary>
	public class HmiCurve : HmiObject, IHmiCurve
	{
		private HmiObjectHandle archiveEntry = HmiObjectHandle.Empty;
		private HmiObjectHandle trendTag = HmiObjectHandle.Empty;
		private TrendType trendType = TrendType.Expression;
		private int sortIndex;

		public HmiObjectHandle ArchiveEntry
		{
			get { return this.archiveEntry; }
			set
			{
				HmiObjectHandle oldEntry = this.archiveEntry;
				this.archiveEntry = value;
				this.OnObjectChanged("ArchiveEntry", oldEntry);
			}
		}

		public HmiObjectHandle TrendTag
		{
			get { return this.trendTag; }
			set
			{
				HmiObjectHandle oldTag = this.trendTag;
				this.trendTag = value;
				this.OnObjectChanged("TrendTag", oldTag);
			}
		}

		public TrendType TrendType
		{
			get { return this.trendType; }
			set
			{
				TrendType oldType = this.trendType;
				this.trendType = value;
				this.OnObjectChanged("TrendType", oldType);
			}
		}

		/// <summary>The curve's place among the curves of its view.</summary>
		public int SortIndex
		{
			get { return this.sortIndex; }
			set
			{
				int oldIndex = this.sortIndex;
				this.sortIndex = value;
				this.OnObjectChanged("SortIndex", oldIndex);
			}
		}
	}
}
