using System;
using System.Security.Permissions;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Exception class for the Language System exceptions.
	/// </summary>
	public class LanguageSystemException : ApplicationException
	{
		/// <summary>
		/// Stays at the first enum value, CreateNotPossible, when the message-only constructor is
		/// used.
		/// </summary>
		private ReasonId reason;

		/// <summary>
		/// CTor with exception message.
		/// </summary>
		public LanguageSystemException(string message) : base(message)
		{
		}

		/// <summary>
		/// CTor with exception message and reason.
		/// </summary>
		public LanguageSystemException(string message, ReasonId reason) : base(message)
		{
			// Callers can pass this reason to LanguageSystemMessages.GetMessage to build a
			// localized text.
			this.reason = reason;
		}

		/// <summary>
		/// Gets reason for exception.
		/// </summary>
		public ReasonId Reason
		{
			get
			{
				return reason;
			}
		}
	}
}
