/*
 * Renders a log message as one line holding its timestamp (day.month.year hours:minutes), level,
 * text and category; LogMessage.ToString uses it.
 */
using Siemens.Welrator.Safety.Interface;
using System;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
	internal class DefaultLogFormatter : ILogFormatter<ILogMessage>
	{
		public string ApplyFormat(ILogMessage logMessage)
		{
			if (logMessage == null)
			{
				throw new ArgumentNullException("logMessage");
			}
			return string.Format("{0:dd.MM.yyyy HH:mm}: {1} Message: {2} Category: {3}", new object[]
			{
				logMessage.DateTime,
				logMessage.Level,
				logMessage.Message,
				logMessage.Category
			});
		}
	}
}
