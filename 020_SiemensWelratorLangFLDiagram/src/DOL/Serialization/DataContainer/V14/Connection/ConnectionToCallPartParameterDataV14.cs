/*
 * Marks a part connection that targets a call part parameter, which WireDataV14 writes separately.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection
{
    internal class ConnectionToCallPartParameterDataV14 : ConnectionToPartDataV14
    {
    }
}
