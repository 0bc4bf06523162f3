using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A property the format commands of the text views work on (e.g. Font): its name, its type
	/// and the attributes its descriptors are filtered by. No type: the property isn't offered.
	/// </summary>
	public struct PropertyHandle
	{
		public PropertyHandle(string propertyName, Type propertyType, Attribute[] propertyAttributes)
		{
			this.PropertyName = propertyName;
			this.PropertyType = propertyType;
			this.PropertyAttributes = propertyAttributes ?? new Attribute[0];
		}

		public string PropertyName { get; }

		public Type PropertyType { get; }

		public Attribute[] PropertyAttributes { get; }
	}
}
