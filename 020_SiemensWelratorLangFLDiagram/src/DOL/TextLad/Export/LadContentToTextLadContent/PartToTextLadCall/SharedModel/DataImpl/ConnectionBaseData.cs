/*
 * Holds a connection's integer unique id, fixed at construction, in one object that serves as both
 * the input-model connection data and the output-model connection.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class ConnectionBaseData : IConnectionBaseData, IConnectionBaseOutput
    {
        public ConnectionBaseData(int uid)
        {
            UId = uid;
        }

        public int UId { get; }
    }
}
