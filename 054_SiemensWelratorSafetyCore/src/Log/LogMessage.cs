/*
 * Holds the level, text, timestamp and category of one log entry as settable properties, and
 * formats itself through DefaultLogFormatter.
 */
using Siemens.Welrator.Safety.Core.Log.Formatter;
using Siemens.Welrator.Safety.Interface;
using System;

namespace Siemens.Welrator.Safety.Core.Log
{
	public class LogMessage : ILogMessage
	{
		public DateTime DateTime
		{
			get;
			set;
		}

		public Level Level
		{
			get;
			set;
		}

		public Category Category
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}

		public LogMessage(Level level, string message, DateTime dateTime, Category category)
		{
			this.Level = level;
			this.Message = message;
			this.DateTime = dateTime;
			this.Category = category;
		}

		/// <summary>
		/// Creates a new formatter on each call. The formatter's null check cannot fail here
		/// because it receives this instance.
		/// </summary>
		public override string ToString()
		{
			DefaultLogFormatter defaultLogFormatter = new DefaultLogFormatter();
			return defaultLogFormatter.ApplyFormat(this);
		}
	}
}
