/*
 * A logger that ignores all messages and always reports itself valid.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.Log
{
	internal class NullLogger : ILogger
	{
		/// <summary>
		/// Returns a new NullLogHandlerManager on each read, so any handler added through it is
		/// discarded.
		/// </summary>
		public ILogHandlerManager LogHandlerManager
		{
			get
			{
				return new NullLogHandlerManager();
			}
		}

		public void DefaultInitialization()
		{
		}

		public void Log(Category category)
		{
		}

		public void Log(string message, Category category)
		{
		}

		public void Log(Level level, string message, Category category)
		{
		}

		public bool IsValid()
		{
			return true;
		}
	}
}
