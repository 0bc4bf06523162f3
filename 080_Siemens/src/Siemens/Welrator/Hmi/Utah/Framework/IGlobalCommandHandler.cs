using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Whether a command is enabled for objects of a type.
	/// </summary>
	public interface IGlobalCommandHandler
	{
		bool CommandEnabled(string commandID, Type t);
	}
}
