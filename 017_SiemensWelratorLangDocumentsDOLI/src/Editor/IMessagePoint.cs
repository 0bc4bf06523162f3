namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
	/// <summary>
	/// A message point containing line/column information.
	/// </summary>
	public interface IMessagePoint
	{
		/// <summary>
		/// Error line number.
		/// </summary>
		int Line { get; }

		/// <summary>
		/// Error column number.
		/// </summary>
		int Column { get; }
	}
}
