using System;
using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A property descriptor for a property that a type adds to its component by hand: name, type
	/// and attributes are given, derived classes read and write the value. Read-only when the
	/// attributes say so; no default value to reset to.
	/// </summary>
	public abstract class SimplePropertyDescriptor : PropertyDescriptor
	{
		private readonly Type componentType;
		private readonly Type propertyType;

		protected SimplePropertyDescriptor(Type componentType, string name, Type propertyType)
			: this(componentType, name, propertyType, new Attribute[0])
		{
		}

		protected SimplePropertyDescriptor(Type componentType, string name, Type propertyType, Attribute[] attributes)
			: base(name, attributes)
		{
			this.componentType = componentType;
			this.propertyType = propertyType;
		}

		public override Type ComponentType
		{
			get { return this.componentType; }
		}

		public override Type PropertyType
		{
			get { return this.propertyType; }
		}

		public override bool IsReadOnly
		{
			get { return this.Attributes.Contains(ReadOnlyAttribute.Yes); }
		}

		public override bool CanResetValue(object component)
		{
			DefaultValueAttribute defaultValue = (DefaultValueAttribute)this.Attributes[typeof(DefaultValueAttribute)];
			return defaultValue != null && Equals(defaultValue.Value, this.GetValue(component));
		}

		public override void ResetValue(object component)
		{
			DefaultValueAttribute defaultValue = (DefaultValueAttribute)this.Attributes[typeof(DefaultValueAttribute)];
			if (defaultValue != null)
			{
				this.SetValue(component, defaultValue.Value);
			}
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
