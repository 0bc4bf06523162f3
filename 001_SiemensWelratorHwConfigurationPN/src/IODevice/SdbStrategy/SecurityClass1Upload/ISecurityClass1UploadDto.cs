/*
 * Carries the DCP read-only flag and the read-only and read-write SNMP community names from the
 * backpack.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload
{
    internal interface ISecurityClass1UploadDto
    {
        bool DcpEnableReadOnlyValue { get; }
        string SnmpReadOnlyCommunityNameBackPackValue { get; }
        string SnmpReadWriteCommunityNameBackPackValue { get; }
    }
}
