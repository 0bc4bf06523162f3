/*
 * Holds the integer Uid of a connection endpoint, set once in the constructor and never changed;
 * ConnectionToPartData derives from it to add pin details.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
    internal class ConnectionBaseData : IConnectionBaseData
    {
        public ConnectionBaseData(int uid)
        {
            this.Uid = uid;
        }

        public int Uid { get; }
    }
}
