/*
 * Turns an interface section into a wire direction: Input and InOut flow from the reference to the
 * connection, and Output and Return flow from the connection to the reference. Any other section
 * gives Undef, which AddReferenceAndWireToConnection rejects with an ArgumentException.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

internal static class SectionToWireDirection
{
    internal static WireDirection ToWireDirection(this Section section)
    {
        WireDirection wireDir = WireDirection.Undef;

        switch (section)
        {
            case Section.Input:
            case Section.InOut:
                wireDir = WireDirection.InformationFlowFromReferenceToWireToConnection;
                break;
            case Section.Output:
            case Section.Return:
                wireDir = WireDirection.InformationFlowFromConnectionToWireToReference;
                break;
        }

        return wireDir;
    }
}
