using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Shows the values of an enum under names in the current UI language, taken from the enum
	/// type's resources ("Enum.Value"); a value without one keeps its own name.
	/// </summary>
	public class UIEnumTypeConverter : EnumConverter
	{
		private readonly ResourceManager resources;

		public UIEnumTypeConverter(Type type)
			: base(type)
		{
			this.resources = new ResourceManager(type);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && this.EnumType.IsInstanceOfType(value))
			{
				return this.Lookup(value.ToString()) ?? base.ConvertTo(context, culture, value, destinationType);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text != null)
			{
				foreach (string name in Enum.GetNames(this.EnumType))
				{
					if (this.Lookup(name) == text)
					{
						return Enum.Parse(this.EnumType, name);
					}
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		private string Lookup(string name)
		{
			try
			{
				return this.resources.GetString(this.EnumType.Name + "." + name, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
