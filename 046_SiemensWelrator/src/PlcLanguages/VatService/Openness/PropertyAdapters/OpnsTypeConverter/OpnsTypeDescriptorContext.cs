/*
 * ITypeDescriptorContext whose every member, including IServiceProvider.GetService, throws
 * NotSupportedException with the message VatService, so it satisfies a TypeConverter signature but
 * fails as soon as a converter reads from the context.
 */
using System;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter
{ //StandardTabNoDebugging
	/// <summary>
	/// Members are implemented explicitly, so they are reachable only through the interface types.
	/// </summary>
	class OpnsTypeDescriptorContext : ITypeDescriptorContext
	{
		IContainer ITypeDescriptorContext.Container
		{
			get { throw new NotSupportedException("VatService"); }
		}
		
		object ITypeDescriptorContext.Instance
		{
			get { throw new NotSupportedException("VatService"); }
		}

		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
		{
			get { throw new NotSupportedException("VatService"); }
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			throw new NotSupportedException("VatService");
		}

		void ITypeDescriptorContext.OnComponentChanged()
		{
			throw new NotSupportedException("VatService");
		}

		bool ITypeDescriptorContext.OnComponentChanging()
		{
			throw new NotSupportedException("VatService");
		}
	}
}
