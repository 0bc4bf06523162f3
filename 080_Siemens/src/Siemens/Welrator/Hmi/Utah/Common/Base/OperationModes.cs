using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How a manager's objects are kept: LocalType, the objects are the project's (or device's) own.
	/// </summary>
	public enum OperationModes
	{
		LocalType
	}
}
