/*
 * Marks a part connection that goes to a call part parameter; it adds no data, and only its type
 * sets it apart when wires are serialized.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection
{
    #region Class ConnectionToCallPartParameterData
    internal class ConnectionToCallPartParameterDataCurrent : ConnectionToPartDataCurrent
    {
        public ConnectionToCallPartParameterDataCurrent()
        {
        }
    }
    #endregion
}
