using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.SystemDiagnosis
{
	/// <summary>
	/// The message sink of the HMI parts: messages go to the output (kept per category) and, with the
	/// exceptions the parts catch, to the log file.
	/// </summary>
	public static class ErrorService
	{
		private static readonly object sync = new object();
		private static readonly List<string> categories = new List<string>();
		private static readonly List<KeyValuePair<int, string>> messages = new List<KeyValuePair<int, string>>();

		private static readonly string LogFile = Path.Combine(Path.GetTempPath(), "Utah.log");

		private static IList<KeyValuePair<int, string>> Messages
		{
			get { lock (sync) { return messages.ToArray(); } }
		}

		/// <summary>Registers an output category under the given text; returns its number.</summary>
		public static int RegisterCategory(object categoryText)
		{
			string text = Convert.ToString(categoryText, CultureInfo.CurrentCulture);
			lock (sync)
			{
				int index = categories.IndexOf(text);
				if (index < 0)
				{
					categories.Add(text);
					index = categories.Count - 1;
				}
				return index + 1;
			}
		}

		/// <summary>Removes the messages of one category from the output.</summary>
		public static void ClearCategory(int category)
		{
			lock (sync) { messages.RemoveAll(m => m.Key == category); }
		}

		/// <summary>Removes every message from the output.</summary>
		public static void Clear()
		{
			lock (sync) { messages.Clear(); }
		}

		/// <summary>Brings the output to the front: here, hands its messages to the trace listeners.</summary>
		public static void ShowOutputWindow()
		{
			foreach (KeyValuePair<int, string> message in Messages)
			{
				Trace.WriteLine(message.Value);
			}
		}

		/// <summary>Writes an exception that a part caught to the log file.</summary>
		public static void AddMessageToLogFile(object sender, Exception exception)
		{
			WriteLog(sender, MessageLevels.Error, exception == null ? string.Empty : exception.ToString());
		}

		public static void AddMessage(object sender, OutputChannels channels, Exception exception)
		{
			AddMessage(sender, channels, 0, MessageLevels.Error, exception == null ? string.Empty : exception.Message, null, exception);
		}

		public static void AddMessage(object sender, OutputChannels channels, MessageLevels level, object message)
		{
			AddMessage(sender, channels, 0, level, message);
		}

		/// <summary>
		/// Adds a message: its text, details and the exception (or help topic) it tells of go to the output
		/// under the category; where an exception comes with it, also to the log file.
		/// </summary>
		public static void AddMessage(object sender, OutputChannels channels, object category, MessageLevels level, object message,
			object details = null, object exception = null, object helpTopic = null, object source = null, object target = null, object argument = null)
		{
			StringBuilder text = new StringBuilder();
			text.Append(level).Append(": ").Append(Convert.ToString(message, CultureInfo.CurrentCulture));
			if (details != null && details.ToString().Length > 0)
			{
				text.Append(" (").Append(details).Append(')');
			}
			Exception ex = exception as Exception;
			if (ex != null)
			{
				text.Append(": ").Append(ex.Message);
			}
			int number = category is Enum || category is IConvertible && !(category is string) ? Convert.ToInt32(category, CultureInfo.InvariantCulture) : 0;
			lock (sync) { messages.Add(new KeyValuePair<int, string>(number, text.ToString())); }
			if (ex != null)
			{
				WriteLog(sender, level, ex.ToString());
			}
		}

		private static void WriteLog(object sender, MessageLevels level, string text)
		{
			string origin = sender == null ? string.Empty : (sender as Type ?? sender.GetType()).FullName;
			string line = string.Format(CultureInfo.InvariantCulture, "{0:s} {1} {2}: {3}{4}", DateTime.Now, level, origin, text, Environment.NewLine);
			lock (sync)
			{
				try
				{
					File.AppendAllText(LogFile, line);
				}
				catch (IOException)
				{
					Trace.Write(line);
				}
				catch (UnauthorizedAccessException)
				{
					Trace.Write(line);
				}
			}
		}
	}
}
