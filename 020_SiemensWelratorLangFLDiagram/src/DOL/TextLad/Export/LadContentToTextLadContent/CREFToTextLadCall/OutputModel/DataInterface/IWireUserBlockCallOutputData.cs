/*
 * Output record for a wire: its Uid, whether it is a power line, and the connections it joins, all
 * of them settable.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface IWireUserBlockCallOutputData
	{
		int Uid { get; set; }

		bool IsPowerLine { get; set; }

		IList<IConnectionBaseOutputData> Connections { get; set; }
	}
}
