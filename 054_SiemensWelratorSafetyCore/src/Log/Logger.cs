/*
 * Creates log messages and passes them to its LogPublisher, which hands them to the registered
 * handlers. All overloads lead to Log(Level, string, Category); when the level or text is left
 * out, they fill in Debug as the level and "There is no message" as the text. LogHandlerManager
 * exposes the same publisher that Log uses.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Core.Log
{
	public class Logger : ILogger
	{
		private readonly IUnspecificCpu m_Cpu;

		private readonly LogPublisher m_LogPublisher;

		private readonly Module.ModuleManager m_ModuleManager;

		private readonly object m_Sync = new object();

		private readonly Level m_DefaultLevel = Level.Debug;

		public ILogHandlerManager LogHandlerManager
		{
			get
			{
				return this.m_LogPublisher;
			}
		}

		public Logger(IUnspecificCpu cpu)
		{
			lock (this.m_Sync)
			{
				this.m_Cpu = cpu;
				this.m_LogPublisher = new LogPublisher();
				this.m_ModuleManager = new Module.ModuleManager();
			}
		}

		/// <summary>
		/// Installs the exception module, then logs a Debug message with category Undefined, which
		/// only handlers already present receive.
		/// </summary>
		public void DefaultInitialization()
		{
			this.m_ModuleManager.Install(new Module.ExceptionLogModule());
			this.Log(Level.Debug, "Default Initialization", Category.Undefined);
		}

		public void Log(Category category)
		{
			this.Log("There is no message", category);
		}

		public void Log(string message, Category category = Category.Undefined)
		{
			this.Log(this.m_DefaultLevel, message, category);
		}

		public void Log(Level level, string message, Category category = Category.Undefined)
		{
			// Stored as local time, and DefaultLogFormatter prints it with no time zone.
			DateTime dateTime = DateTime.UtcNow.ToLocalTime();
			LogMessage logMessage = new LogMessage(level, message, dateTime, category);
			this.m_LogPublisher.Publish(logMessage);
		}

		public bool IsValid()
		{
			return this.m_Cpu.IsValid;
		}
	}
}
