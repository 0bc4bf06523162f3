/*
 * Input data of a wire: its Uid, a power line flag and its connections. A connection can be to a
 * reference, a part pin, a call part parameter, or a kind-based or name-based parameter, one form
 * for each connection method of the wire exchange interface.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
	using System.Collections.Generic;

	internal interface IWireLibraryElementCallData : IPurgeDataTextLad
	{
		int Uid { get; }

		bool IsPowerLine { get; }

		IList<IConnectionBaseData> Connections { get; }
	}
}
