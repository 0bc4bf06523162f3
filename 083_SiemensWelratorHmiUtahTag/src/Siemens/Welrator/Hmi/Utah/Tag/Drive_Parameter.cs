using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A drive parameter as the device type's data lists it (the device proxy's "DriveParameters"); the
	/// default value stands for no parameter.
	/// </summary>
	public struct Drive_Parameter : IDriveParameter
	{
		public string ParameterIdStr { get; set; }

		public int Index { get; set; }

		public int Count { get; set; }

		public string DataType { get; set; }

		public int UsageCfgFlag { get; set; }

		public string DisplayName { get; set; }

		public string DisplayValue { get; set; }
	}
}
