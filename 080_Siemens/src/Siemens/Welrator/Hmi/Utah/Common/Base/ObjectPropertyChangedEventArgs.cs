using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A property of an edited object changed by itself (not through the editor).
	/// </summary>
	public class ObjectPropertyChangedEventArgs : EventArgs
	{
		public ObjectPropertyChangedEventArgs(string propertyName)
		{
			this.PropertyName = propertyName;
		}

		public string PropertyName { get; }
	}
}
