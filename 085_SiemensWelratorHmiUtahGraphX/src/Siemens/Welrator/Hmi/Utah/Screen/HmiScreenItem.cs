using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.GraphX;

namespace Siemens.Welrator.Hmi.Utah.Screen
{
	/// <summary>
	/// An object placed on a screen, of the sub type that says what it shows (e.g. a trend view). Queries
	/// choose items of a sub type by its name, e.g. "HmiSubType='TrendView'".
	/// </summary>
	public class HmiScreenItem : HmiObject, IHmiScreenItem
	{
		/// <summary>The name of the item's sub type (empty where it has none).</summary>
		public string HmiSubType
		{
			get { return this.SubType?.Name ?? string.Empty; }
		}

		public void CallOnObjectChange(string propertyName, object oldValue)
		{
			this.OnObjectChanged(propertyName, oldValue);
		}
	}
}
