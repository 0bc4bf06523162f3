/*
 * A handler manager that discards every handler it is given and returns itself so calls can be
 * chained.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.Log
{
	internal class NullLogHandlerManager : ILogHandlerManager
	{
		public ILogHandlerManager AddHandler(ILogHandler logHandler)
		{
			return this;
		}
	}
}
