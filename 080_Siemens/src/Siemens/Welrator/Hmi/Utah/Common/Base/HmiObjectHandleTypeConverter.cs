/*
 * ConvertTo finds the handle's object through the project context and returns its full name.
 * ConvertFrom asks the manager of the converter's type, else of the property's type, for the
 * object with that name and returns its handle. The empty string and the empty handle convert into
 * each other.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Shows an object handle as the full name of its object and finds the object of the given
	/// type by that name again. The project context comes from the descriptor context.
	/// </summary>
	public partial class HmiObjectHandleTypeConverter : TypeConverter
	{
		/// <summary>
		/// Null when the parameterless constructor is used; the property's type then stands in,
		/// both here and in GetApplicableTypes.
		/// </summary>
		private readonly Type hmiType;

		public HmiObjectHandleTypeConverter()
		{
		}

		public HmiObjectHandleTypeConverter(Type hmiType)
		{
			this.hmiType = hmiType;
		}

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
			string name = value as string;
			if (name == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			if (name.Length == 0)
			{
				return HmiObjectHandle.Empty;
			}
			IManagerHost managerHost = ContextOf(context)?.GetService(typeof(IManagerHost)) as IManagerHost;
			Type type = this.hmiType ?? context?.PropertyDescriptor?.PropertyType;
			// Passing true asks for the base object. In the manager base, a full-name match wins
			// over a plain name match, and both ignore case.
			IHmiObject hmiObject = (managerHost == null || type == null) ? null : managerHost[type]?.GetHmiObject(name, true);
			// A name that no object has, or a missing manager host or type, yields null rather
			// than the empty handle.
			return hmiObject == null ? (object)null : hmiObject.Handle;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is HmiObjectHandle handle)
			{
				if (handle.IsEmpty)
				{
					return string.Empty;
				}
				IContext projectContext = ContextOf(context);
				// A handle whose object can't be found also shows as the empty string.
				return handle.GetHmiObject(projectContext)?.FullName ?? string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		private static IContext ContextOf(ITypeDescriptorContext context)
		{
			// The instance's own context takes precedence over the descriptor context's IContext
			// service.
			return (context?.Instance as IHmiObject)?.Context ?? context?.GetService(typeof(IContext)) as IContext;
		}
	}
}
