/*
 * Read-only input view of one network in a library element call: its parts, wires, references,
 * network label and language. The members match the AddTextLadCallPart, AddInstructionPart,
 * AddWire, AddReference, AddNetworkLabel and AddLang methods of the net exchange converter. The
 * interface also inherits IPurgeDataTextLad.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
	using System.Collections.Generic;

	internal interface INetLibraryElementCallData : IPurgeDataTextLad
	{
		IList<IPartLibraryElementCallBaseData> Parts { get; }

		IList<IWireLibraryElementCallData> Wires { get; }

		IList<IReferenceLibraryElementCallData> References { get; }

		IReferenceLibraryElementCallData NetworkLabel { get; }

		ProgrammingLanguage ProgrammingLanguage { get; }
	}
}
