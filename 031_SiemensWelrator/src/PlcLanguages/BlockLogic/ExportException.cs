/*
 * Raises user-facing feedback under the fixed service id "FeedbackOpenness", with a message id and
 * optional localized parameters.
 */
using System; 

using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

#pragma warning disable 1591 // XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	[Serializable]
	public class ExportException : UserException
	{
		private const string s_ServiceId = "FeedbackOpenness";

		public ExportException(string message, Exception innerException, string messageId, params MultilingualText[] messageParameters)
			: base(ExportException.s_ServiceId, messageId, messageParameters, innerException)
		{
		}

		/// <summary>
		/// Passes a null parameter array, for messages that need no arguments.
		/// </summary>
		public ExportException(string messageId)
			: base(ExportException.s_ServiceId, messageId, (MultilingualText[])null)
		{
		}
	}
}
