/*
 * Adapts the IConvertLog interface to an IConvertInfo: each message is turned into a
 * MultiLanguageString and written through Output with the matching message type. Severities are
 * translated through a fixed map, and the string overload first builds resource-based text through
 * FConvertMessages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
	/// <summary>
	/// This class represents a fail safe convert log from an <see cref="Siemens.Automation.ObjectFrame.Conversion.IConvertInfo"/> object.
	/// The message is printed using <see cref="IConvertInfo.Output(MessageType, MultiLanguageString)"/>.
	/// </summary>
	internal class ConvertLogFromIConvertInfo : IConvertLog
	{
		private readonly IConvertInfo m_ConvertInfo;
		/// <summary>
		/// The dictionary lookup throws KeyNotFoundException for a severity not listed here, so a
		/// severity must be in this map before it can be logged.
		/// </summary>
		private readonly Dictionary<MessageSeverity, MessageType> m_SeverityMap = new Dictionary<MessageSeverity, MessageType>
		{
			{ MessageSeverity.Information, MessageType.Information},
			{ MessageSeverity.Internal, MessageType.Internal},
			{ MessageSeverity.Warning, MessageType.Warning},
			{ MessageSeverity.Error, MessageType.Error}
		};

		public ConvertLogFromIConvertInfo(IConvertInfo convertInfo)
		{
			if (convertInfo == null)
			{
				throw new ArgumentNullException(nameof(convertInfo));
			}
			m_ConvertInfo = convertInfo;
		}

		public void LogMessage(MessageSeverity messageSeverity, MultilingualText message)
		{
			m_ConvertInfo.Output(m_SeverityMap[messageSeverity], (MultiLanguageString)message);
		}

		public void LogMessage(MessageSeverity messageSeverity, string resourceId, params string[] messageParams)
		{
			// Each string parameter is cast to MultilingualText and passed on as a text argument;
			// with no parameters an empty argument array is passed.
			LogMessage(messageSeverity, FConvertMessages.CreateText(resourceId, messageParams.Select(z => (MultilingualText)z).ToArray()));
		}
	}
}
