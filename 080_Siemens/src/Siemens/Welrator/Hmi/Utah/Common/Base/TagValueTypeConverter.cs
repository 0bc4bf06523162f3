using System;
using System.ComponentModel;
using System.Globalization;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Converter of the properties that hold a tag or a constant value: a tag is shown by its full
	/// name and found by it again; a constant value is shown by its value.
	/// </summary>
	public class TagValueTypeConverter : HmiObjectHandleTypeConverter
	{
		public TagValueTypeConverter() : base(TypeResolver.Tag)
		{
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is HmiObjectHandle handle && !handle.IsEmpty)
			{
				IContext projectContext = (context?.Instance as IHmiObject)?.Context ?? context?.GetService(typeof(IContext)) as IContext;
				IHmiObject hmiObject = handle.GetHmiObject(projectContext);
				if (hmiObject is IPropertyTable constValue && TypeResolver.IsConstValue(hmiObject.GetType()))
				{
					return Convert.ToString(constValue["Value"], culture) ?? string.Empty;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
