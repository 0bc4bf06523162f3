using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The manager of the enumerations of data types: the valid values of a data type.
	/// </summary>
	public interface IHmiEnumManager
	{
		Hashtable GetValidValues(HmiObjectHandle dataTypeHandle);
	}
}
