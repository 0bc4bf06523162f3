/*
 * Selects multiplex entries whose tag's Id is in a given Guid list, by giving the GuidFilter base
 * each entry's HmiTag.Id.
 */
using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace  Siemens.Welrator.Hmi.Utah.Tag
{
	class MuxTagIdFilter : GuidFilter
	{
		#region ctor
		internal MuxTagIdFilter(IList tagIds)
			: base (tagIds)
		{}
		#endregion

		#region IMemberSelectionFilter
		public override object Clone()
		{
			return new MuxTagIdFilter(this.Guids);
		}
		protected override Guid GetGuid(IHmiObject hmiObject)
		{
			IHmiMultiplexEntry entry = hmiObject.BaseHmiObject as IHmiMultiplexEntry;
			// Objects that are not multiplex entries map to Guid.Empty.
			return entry != null
				? entry.HmiTag.Id
				: Guid.Empty;
		}
		protected override string PropertyName
		{
			get { return "HmiTag.Id"; }
		}
		#endregion
	}
}
