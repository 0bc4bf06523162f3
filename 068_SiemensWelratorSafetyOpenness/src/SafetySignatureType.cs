/*
 * SafetySignatureProvider pairs BlockOfflineSignature with a block and the other four types with a
 * CPU.
 */
namespace Siemens.Welrator.Safety.Openness
{
    public enum SafetySignatureType
    {
        BlockOfflineSignature = 0,
        CollectiveOfflineSignature = 1,
        SoftwareOfflineSignature = 2,
        HardwareOfflineSignature = 3,
        CommunicationAddressOfflineSignature = 4
    }
}
