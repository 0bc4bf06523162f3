/*
 * Holds three read-only device flags: R1 capability, having a redundant partner, and an existing
 * assignment.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    internal interface IIODeviceBLAspectDto
    {
        bool IsR1CapableIoDevice { get; }

        bool HasRedundantPartner { get; }

        bool IsIoDIMAlreadyAssigned { get; }
    }
}
