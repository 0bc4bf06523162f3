using System;
using System.Drawing;
using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The properties the font tool bar works on for the selected objects; each public static
	/// field is one, under its property's name.
	/// </summary>
	internal static class PropertyNames
	{
		public static readonly PropertyHandle Font = new PropertyHandle("Font", typeof(Font), null);
		public static readonly PropertyHandle FontStyle = new PropertyHandle("FontStyle", typeof(FontStyle), null);
		public static readonly PropertyHandle FontStyleCaps = new PropertyHandle("FontStyleCaps", typeof(FontStyle), null);
		public static readonly PropertyHandle FlashingEnabled = new PropertyHandle("FlashingEnabled", typeof(bool), null);
		public static readonly PropertyHandle Flashing = new PropertyHandle("Flashing", typeof(bool), null);

		/// <summary>The property of the name; one with no type (not offered) where there is none.</summary>
		public static PropertyHandle GetPropertyHandle(string name)
		{
			FieldInfo field = name == null ? null : typeof(PropertyNames).GetField(name, BindingFlags.Static | BindingFlags.Public);
			return field != null ? (PropertyHandle)field.GetValue(null) : new PropertyHandle(name, null, null);
		}
	}
}
