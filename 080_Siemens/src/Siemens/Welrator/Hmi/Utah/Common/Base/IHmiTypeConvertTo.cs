using System;
using System.Collections;
using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>An object that can turn into an object of another type (e.g. a structure element into a tag).</summary>
	public interface IHmiTypeConvertTo
	{
		bool CanConvertTo(ITypeDescriptorContext destContext, IList applicableTypes);

		HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, IList applicableTypes);

		HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType);
	}
}
