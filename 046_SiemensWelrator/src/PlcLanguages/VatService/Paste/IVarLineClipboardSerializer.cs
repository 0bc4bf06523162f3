/*
 * Converts lines to and from a string. Serialize reads IVarLineClipboardSource objects, each of
 * which exposes an IVarLineStorage. Deserialize turns the string back into IVarLineStorage objects
 * against a target table storage.
 */
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
	internal interface IVarLineClipboardSerializer
	{
		string Serialize(IEnumerable<IVarLineClipboardSource> lines);

		IList<IVarLineStorage> Deserialize(string data, IVarTableStorage targetTableStorage);
	}
}
