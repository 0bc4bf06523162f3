/*
 * Carries one read-only flag, DcpEnableReadOnly.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.DcpReadOnly
{
    internal interface IDcpReadOnlyDto
    {
        bool DcpEnableReadOnly { get; }
    }
}
