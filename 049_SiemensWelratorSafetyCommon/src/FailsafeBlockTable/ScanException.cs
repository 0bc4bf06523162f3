/*
 * Exception that wraps an underlying cause exception alongside a descriptive message.
 */
using System;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
	public class ScanException: Exception
	{
		public ScanException (string message, Exception inner)
			: base (message, inner)
		{
		}
	}
}
