/*
 * Converts a property holding a text object's handle to and from a string. ConvertTo reads the
 * referenced object's "Text" entry, and ConvertFrom writes typed text into the object the property
 * currently refers to, returning the same handle. Both resolve the handle through ContextOf, which
 * prefers the edited object's context and falls back to an IContext service.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Converter of the properties that refer to a text object: shows the text (in the editing
	/// language) of the object, and writes a text typed in into that object, the property keeping
	/// its handle.
	/// </summary>
	public class HmiTextTypeConverter : TypeConverter
	{
		private const string TextProperty = "Text";

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			object current = context?.Instance == null ? null : context.PropertyDescriptor?.GetValue(context.Instance);
			if (current is HmiObjectHandle handle && !handle.IsEmpty)
			{
				if (handle.GetHmiObject(ContextOf(context)) is IPropertyTable textObject)
				{
					textObject[TextProperty] = text;
				}
				return handle;
			}
			// Without a current non-empty handle there is no object to write into, so the text is
			// dropped and an empty handle is returned.
			return HmiObjectHandle.Empty;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is HmiObjectHandle handle)
			{
				IPropertyTable textObject = handle.IsEmpty ? null : handle.GetHmiObject(ContextOf(context)) as IPropertyTable;
				// An empty handle, an unresolved object or a non-string Text entry all show as an
				// empty string.
				return textObject?[TextProperty] as string ?? string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		private static IContext ContextOf(ITypeDescriptorContext context)
		{
			return (context?.Instance as IHmiObject)?.Context ?? context?.GetService(typeof(IContext)) as IContext;
		}
	}
}
