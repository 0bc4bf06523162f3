using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A data type object of the tag part (a data type or an array of one) with all that the part reads
	/// of it: the object, its type information and its bits.
	/// </summary>
	public interface IHmiDataTypeInternal : IHmiObject, IDataTypeInfoService, IDataTypeBitInfoService, IServiceProvider
	{
	}
}
