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
			this.Object = changedObject;
			this.PropertyName = propertyName;
			this.OldValue = oldValue;
		}

		public new object Object { get; }

		/// <summary>The handle of the object changed (where it is an HMI object); Empty otherwise.</summary>
		public new HmiObjectHandle Handle
		{
			get { return (this.Object as IHmiObject)?.Handle ?? HmiObjectHandle.Empty; }
		}
		public string PropertyName { get; }
		public object OldValue { get; }
	}
}
