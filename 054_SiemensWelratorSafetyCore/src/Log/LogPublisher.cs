/*
 * Keeps a logger's handlers and sends each message to every handler whose Name is not marked
 * inactive, in the order the handlers were added. AddHandler ignores null handlers and duplicates,
 * and returns the manager so calls can be chained.
 */
using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.Log
{
	internal class LogPublisher : ILogHandlerManager
	{
		private readonly IList<ILogHandler> m_LogHandlers;

		private readonly IList<LogMessage> m_Messages;

		private readonly IList<string> m_InactiveLogHandlers;

		public LogPublisher()
		{
			this.m_LogHandlers = new List<ILogHandler>();
			this.m_Messages = new List<LogMessage>();
			this.m_InactiveLogHandlers = new List<string>();
		}

		public void Publish(LogMessage logMessage)
		{
			foreach (ILogHandler logHandler in from loggerHandler in this.m_LogHandlers
			where !this.m_InactiveLogHandlers.Contains(loggerHandler.Name)
			select loggerHandler)
			{
				logHandler.Publish(logMessage);
				// The message is recorded once for every handler it is sent to, so when no handler
				// is active nothing is recorded.
				this.m_Messages.Add(logMessage);
			}
		}

		public ILogHandlerManager AddHandler(ILogHandler logHandler)
		{
			if (logHandler != null && !this.AlreadyExists(logHandler))
			{
				this.m_LogHandlers.Add(logHandler);
			}
			return this;
		}

		/// <summary>
		/// Compares by Name, which BaseLogHandler derives from the class, so a second instance of
		/// the same handler class counts as a duplicate.
		/// </summary>
		private bool AlreadyExists(ILogHandler logHandler)
		{
			bool result = false;
			foreach (ILogHandler current in this.m_LogHandlers)
			{
				if (current.Name == logHandler.Name)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
