using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>A data type of a controller, as tags and structure elements see it.</summary>
	public interface IHmiDataType
	{
		/// <summary>The data type's name in the user's language.</summary>
		string LocalizedName { get; }

		/// <summary>The data type as an array of the given object's element count.</summary>
		IHmiObject GetArrayProxy(IHmiArray hmiArray);
	}
}
