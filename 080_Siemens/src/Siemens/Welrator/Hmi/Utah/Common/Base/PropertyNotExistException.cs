using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>A property (e.g. a value of a device type) asked for by a name that does not exist.</summary>
	[Serializable]
	public class PropertyNotExistException : Exception
	{
		public PropertyNotExistException(string propertyName)
			: base("The property '" + propertyName + "' does not exist.")
		{
			this.PropertyName = propertyName;
		}

		public string PropertyName { get; }
	}
}
