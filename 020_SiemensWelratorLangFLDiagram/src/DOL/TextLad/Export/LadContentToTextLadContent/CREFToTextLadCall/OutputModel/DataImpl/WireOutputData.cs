/*
 * Output record for one wire: its id, whether it is a power line, and its connections, which stay
 * null until assigned.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl
{
    internal class WireOutputData : IWireUserBlockCallOutputData
    {
        public int Uid { get; set; }
        
        public bool IsPowerLine { get; set; }
        
        public IList<IConnectionBaseOutputData> Connections { get; set; }
    }
}
