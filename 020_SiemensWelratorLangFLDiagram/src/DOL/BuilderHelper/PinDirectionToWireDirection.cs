/*
 * Turns a pin direction into the wire direction used for wiring: Input and InputOutput flow from
 * the reference to the connection, and Output flows from the connection to the reference. Any
 * other value gives Undef, which AddReferenceAndWireToConnection rejects.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

internal static class PinDirectionToWireDirection
{
    internal static WireDirection ToWireDirection(this PinDirection pinDirection)
    {
        WireDirection wireDir = WireDirection.Undef;

        switch (pinDirection)
        {
            case PinDirection.Input:
            case PinDirection.InputOutput:
                wireDir = WireDirection.InformationFlowFromReferenceToWireToConnection;
                break;
            case PinDirection.Output:
                wireDir = WireDirection.InformationFlowFromConnectionToWireToReference;
                break;
        }

        return wireDir;
    }
}
