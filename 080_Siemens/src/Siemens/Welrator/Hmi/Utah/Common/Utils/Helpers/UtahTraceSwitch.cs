using System;
using System.Diagnostics;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// The trace switch of a type (named after the type, set in the application's configuration file).
	/// </summary>
	public class UtahTraceSwitch : TraceSwitch
	{
		public UtahTraceSwitch(Type type)
			: base(type.FullName, type.FullName)
		{
		}
	}
}
