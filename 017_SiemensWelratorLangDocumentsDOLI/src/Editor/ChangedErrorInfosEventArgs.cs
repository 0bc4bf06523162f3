using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor
{
	/// <summary>
	/// Event data of <see cref="IErrorService.ChangeEvent"/>: the error infos of the document have
	/// changed, a handler gets the new ones through <see cref="IErrorService.TryGetDocumentErrorInfos"/>.
	/// </summary>
	public class ChangedErrorInfosEventArgs : EventArgs
	{
	}
}
