using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
	/// <summary>
	/// Class containing all arguments being announced by the event 'LongTermTraceError'.
	/// </summary>
	[PublicUse]
	public class LongTermTraceErrorEventArgs : EventArgs
	{

		/// <summary>
		/// Gets the message unique identifier.
		/// </summary>
		/// <value>
		/// The message unique identifier.
		/// </value>
		public string MessageId { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="LongTermTraceErrorEventArgs" /> class.
		/// </summary>
		/// <param name="messageId">The message unique identifier.</param>
		public LongTermTraceErrorEventArgs(string messageId)
		{
			// Stored as given; null is not rejected.
			MessageId = messageId;
		}
	}
}
