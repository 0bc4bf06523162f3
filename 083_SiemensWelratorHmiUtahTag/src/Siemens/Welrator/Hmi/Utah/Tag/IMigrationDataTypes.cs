using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>A manager that creates the data types (or structures) of a driver when a project is migrated.</summary>
	public interface IMigrationDataTypes
	{
		/// <summary>Creates the driver's data types; whether that succeeded.</summary>
		bool CreateDataTypes(string driver);
	}
}
