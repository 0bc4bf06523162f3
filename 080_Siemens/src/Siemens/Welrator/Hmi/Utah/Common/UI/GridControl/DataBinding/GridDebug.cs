using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// The diagnostics of the grid: asserts, trace lines and logged exceptions go to the methods the
	/// grid's user sets (the grid adapter sets them to the error service); nothing where none is set.
	/// </summary>
	public static class GridDebug
	{
		public delegate void AssertHandler(bool test);

		public delegate void AssertWithTextHandler(bool test, string text);

		public delegate void WriteLineHandler(string text);

		public delegate void AddMessageToLogFileHandler(object sender, Exception exception);

		public static AssertHandler AssertMethod { get; set; }

		public static AssertWithTextHandler AssertWithTextMethod { get; set; }

		public static WriteLineHandler WriteLineMethod { get; set; }

		public static AddMessageToLogFileHandler AddMessageToLogFileMethod { get; set; }

		public static void Assert(bool test)
		{
			AssertMethod?.Invoke(test);
		}

		public static void Assert(bool test, string text)
		{
			AssertWithTextMethod?.Invoke(test, text);
		}

		public static void WriteLine(string text)
		{
			WriteLineMethod?.Invoke(text);
		}

		public static void AddMessageToLogFile(object sender, Exception exception)
		{
			AddMessageToLogFileMethod?.Invoke(sender, exception);
		}
	}
}
