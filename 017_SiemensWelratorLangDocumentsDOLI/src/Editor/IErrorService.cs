using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
	/// <summary>
	/// This interface will be used to  get errors of a document,
	/// and to register changed error notifications.
	/// </summary>
	public interface IErrorService
	{
		/// <summary>
		/// Get the errors or warnings of a document.
		/// </summary>
		/// <param name="documentErrorInfos">
		/// The document error infos that will be received when the method has finished successfully.
		/// In this case the method should return true.
		/// This parameter will only be valid if the method returns true.
		/// </param>
		/// <returns>
		/// <c>true</c> if documentErrorInfos is set and documentErrorInfos.Count>=0 and
		/// errors are already generated.
		/// Should be <c>false</c>, if error service does not have any (up-to-date) results. Probably analysis should be started on the background.
		/// </returns>
		bool TryGetDocumentErrorInfos(out IEnumerable<IDocumentErrorInfo> documentErrorInfos);

		/// <summary>
		/// Registers a change handler.
		/// </summary>
		event EventHandler<ChangedErrorInfosEventArgs> ChangeEvent;
	}
}
