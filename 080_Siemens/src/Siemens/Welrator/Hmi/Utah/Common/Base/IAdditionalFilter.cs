using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that narrows the objects a picker offers for one of its properties.
	/// </summary>
	public interface IAdditionalFilter
	{
		IHmiObjectMemberSelector AdditionalFilter(string propertyName, Type sourceType);
	}
}
