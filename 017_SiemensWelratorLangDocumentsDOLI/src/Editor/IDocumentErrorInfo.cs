namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
	/// <summary>
	/// Interface for the messages stored in the message server.
	/// </summary>
	public interface IDocumentErrorInfo
	{
		/// <summary>
		/// The error message containing the full text.
		/// </summary>
		string Message { get; }

		/// <summary>
		/// Start point where the error occurred. Returns null if it is not available.
		/// For the start point of the messages which are shown in the Editor information view,
		/// specialized messages are required which implement the IMessagePoint interface.
		/// </summary>
		IMessagePoint StartPoint { get; }

		/// <summary>
		/// End point where the error occurred. Returns null if it is not available.
		/// For the end point of the messages which are shown in the Editor information view,
		/// specialized messages are required which implement the IMessagePoint interface.
		/// </summary>
		IMessagePoint EndPoint { get; }

		/// <summary>
		/// Severity number.
		/// </summary>
		int Severity { get; }

		/// <summary>
		/// HelpID to send to the help server to display help about the error.
		/// </summary>
		string HelpId { get; }
	}
}
