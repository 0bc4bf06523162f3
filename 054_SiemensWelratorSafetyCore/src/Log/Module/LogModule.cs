/*
 * Base class for named log modules; ExceptionLog does nothing unless a subclass overrides it.
 */
using System;

namespace Siemens.Welrator.Safety.Core.Log.Module
{
	internal abstract class LogModule
	{
		public abstract string Name
		{
			get;
		}

		public virtual void ExceptionLog(Exception exception)
		{
		}
	}
}
