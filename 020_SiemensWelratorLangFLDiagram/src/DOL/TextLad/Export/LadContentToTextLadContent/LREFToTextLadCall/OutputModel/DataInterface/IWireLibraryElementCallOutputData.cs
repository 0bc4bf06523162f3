/*
 * Describes one converted wire: its Uid, whether it is a power line, and its call-part
 * connections, all settable.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface
{
    internal interface IWireLibraryElementCallOutputData
    {
        int Uid { get; set; }

        bool IsPowerLine { get; set; }

         IList<ITextLadCallPartConnectionOutputData> Connections { get; set; }
    }
}
