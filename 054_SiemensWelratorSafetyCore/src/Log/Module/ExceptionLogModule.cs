/*
 * A log module named after its own class, whose exception hook passes to the base LogModule, whose
 * body is empty.
 */
using System;

namespace Siemens.Welrator.Safety.Core.Log.Module
{
	internal class ExceptionLogModule : LogModule
	{
		public override string Name
		{
			get
			{
				return base.GetType().Name;
			}
		}

		public override void ExceptionLog(Exception exception)
		{
			base.ExceptionLog(exception);
		}
	}
}
