using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// A parameter of a drive that a symbol can address: its id, index and count, data type, the kinds of
	/// drive it serves and the name it shows with.
	/// </summary>
	public interface IDriveParameter
	{
		/// <summary>The parameter's id (e.g. "P1001").</summary>
		string ParameterIdStr { get; }

		int Index { get; }

		int Count { get; }

		string DataType { get; }

		/// <summary>The kinds of drive the parameter serves (a <see cref="DriveParamUsage"/> value).</summary>
		int UsageCfgFlag { get; }

		string DisplayName { get; set; }

		/// <summary>The text shown in lists, "(id) name" where the name is translated.</summary>
		string DisplayValue { get; set; }
	}
}
