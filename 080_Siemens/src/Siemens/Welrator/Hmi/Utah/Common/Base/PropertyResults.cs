using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The result of reading or writing a property through property access; the names for
	/// success share one value, failures may be combined.
	/// </summary>
	[Flags]
	public enum PropertyResults
	{
		Ok = 0,
		OK = Ok,
		Success = Ok,
		Successful = Ok,
		Succeeded = Ok,
		GetOk = Ok,
		Available = Ok,
		Valid = Ok,
		PropertyValueValid = Ok,
		PropertyRead = Ok,
		Querried = Ok,
		Error = 1,
		Failed = 2,
		GetValueFailed = 4,
		SetValueFailed = 8,
		NotMyProperty = 16,
		PropertyNotFound = 32,
		NoSuchProperty = PropertyNotFound,
		NoPropertyFound = PropertyNotFound,
		NotFound = PropertyNotFound,
		PropertiesNotFound = 64,
		Denied = 128,
		ProtocolError = 256,
		Unknown = 512
	}
}
