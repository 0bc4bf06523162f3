/*
 * Declares a paste contract generic over the pasted object type, with a check and an action that
 * both take the same insert position.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	internal interface IPasteHandler<T>
	{
		IList<IVarLine> Paste(T pasteObject, int pastePosition);
		bool CanPaste(T pasteObject, int pastePosition);
	}
}
