/*
 * Marks a connection as one to a call-part parameter; it adds no data to its base.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection
{
    class ConnectionToCallPartParameterDataV11 : ConnectionToPartDataV11
    {
    }
}
