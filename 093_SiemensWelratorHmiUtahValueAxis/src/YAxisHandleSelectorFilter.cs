/*
 * Filters objects by their handle, matched on the "Handle.Id" property path; a null object maps to
 * the empty handle, and Clone reuses the same handle list.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
	public sealed class YAxisHandleSelectorFilter : HmiObjectHandleFilter
	{
		public YAxisHandleSelectorFilter(IHmiObjectHandleList handles) : base(handles)
		{
		}

		public override object Clone()
		{
			return new YAxisHandleSelectorFilter(Handles);
		}

		protected override HmiObjectHandle GetHandle(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return HmiObjectHandle.Empty;
			}

			return hmiObject.Handle;
		}

		protected override string PropertyName => "Handle.Id";
	}
}
