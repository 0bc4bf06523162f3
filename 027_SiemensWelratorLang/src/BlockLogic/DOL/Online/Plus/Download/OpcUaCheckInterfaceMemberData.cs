/*
 * Carries whether one interface member of a data block counts as accessible from OPC UA.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckInterfaceMemberData
    {
        public OpcUaCheckInterfaceMemberData(bool accessibleFromOpcUa)
        {
            AccessibleFromOpcUa = accessibleFromOpcUa;
        }

        public bool AccessibleFromOpcUa { get; }
    }
}
