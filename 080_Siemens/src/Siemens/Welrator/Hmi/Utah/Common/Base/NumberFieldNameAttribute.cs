using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Names the field that numbers a manager's objects, the field that keeps the number after a delete, and the property that shows it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NumberFieldNameAttribute : Attribute
	{
		public NumberFieldNameAttribute(string numberField, string numberFieldAfterDelete, string propertyName)
		{
			this.NumberField = numberField;
			this.NumberFieldAfterDelete = numberFieldAfterDelete;
			this.PropertyName = propertyName;
		}

		public string NumberField { get; }

		public string NumberFieldAfterDelete { get; }

		public string PropertyName { get; }
	}
}
