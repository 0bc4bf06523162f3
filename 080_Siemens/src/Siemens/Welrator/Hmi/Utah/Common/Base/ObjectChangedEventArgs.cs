using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A property of an object changed: the object, the property's name and its former value.
	/// </summary>
	public class ObjectChangedEventArgs : HmiObjectEventArgs
	{
		public ObjectChangedEventArgs(object changedObject, string propertyName, object oldValue)
			: base(changedObject as IHmiObject)
		{
			this.PropertyName = propertyName;
			this.OldValue = oldValue;
		}

		public string PropertyName { get; }
		public object OldValue { get; }
	}
}
