/*
 * Wraps a serialized part connection and exposes its part id, pin name and whether it is a
 * call-part parameter connection, reading the last two from the wrapped object on each access.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
    internal class ConnectionToPartData : ConnectionBaseData, IPartConnectionData
    {
        public ConnectionToPartData(ConnectionToPartDataCurrent partDataCurrent)
            : base(partDataCurrent.PartUId.GetValueOrDefault())
        {
            PartDataCurrent = partDataCurrent;
        }

        private ConnectionToPartDataCurrent PartDataCurrent { get; }

        public string PinName => PartDataCurrent.ConnectionName;

        /// <summary>
        /// Decided by the runtime type of the wrapped object, so subclasses of that type also
        /// count.
        /// </summary>
        public bool IsCallPartParameterConnectionData => PartDataCurrent is ConnectionToCallPartParameterDataCurrent;
    }
}
