/*
 * Marker subtype that PartDataV12 and WireData test for to use parameter-specific serializer
 * calls.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection
{
   class ConnectionToCallPartParameterDataV12 : ConnectionToPartDataV12
   {
   }
}
