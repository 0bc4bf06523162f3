/*
 * Chooses the periphery wrapper for a configuration object: interface submodules are tested first,
 * then CPUs. Each kind is accepted only when its alignment attribute can be read, judged by the
 * access code rather than the value. Null input, unsupported objects and any other object type all
 * yield null, so callers must handle a null periphery.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.SCA
{
    /// <summary>
    /// Factory to create an send clock alignment periphery instance.
    /// </summary>
    internal static class SendClockAlignmentPeripheryFactory
    {
        /// <summary>
        /// Creates an send clock alignment periphery.
        /// </summary>
        /// <param name="sendClockAlignmentConfigObject">The configuration object. Cpu or interface submodule.</param>
        /// <returns>An send clock alignment periphery.</returns>
        public static ISendClockAlignmentPeriphery CreateSendClockAlignmentPeriphery(IConfigBase sendClockAlignmentConfigObject)
        {
            // Null is passed through, which lets callers forward unresolved navigation results
            // directly.
            if (sendClockAlignmentConfigObject == null)
            {
                return null;
            }

            // The interface test comes first, so an object matching both tests becomes an
            // interface wrapper.
            if (AttributeUtilities.IsPnInterfaceSubmodule(sendClockAlignmentConfigObject))
            {
                if (!IsSendClockAlignmentSupported(sendClockAlignmentConfigObject))
                {
                    return null;
                }
                return new SendClockAlignmentInterface(sendClockAlignmentConfigObject);
            }

            // CPUs must pass the same kind of readability check using the isochron synchronization
            // mode attribute.
            if (DeviceItemType.IsCpu(sendClockAlignmentConfigObject))
            {
                if (!IsochronCouplingSupported(sendClockAlignmentConfigObject))
                {
                    return null;
                }
                return new SendClockAlignmentCpu(sendClockAlignmentConfigObject);
            }

            return null;
        }

        /// <summary>
        /// The read value is discarded; only whether the attribute exists and can be read matters.
        /// </summary>
        private static bool IsochronCouplingSupported(IConfigBase sendClockAlignmentConfigObject)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            sendClockAlignmentConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoSynchronizationMode", attributeAccessCode, 0);

            return attributeAccessCode.IsOkay;
        }

        /// <summary>
        /// Mirrors IsochronCouplingSupported for the interface's send clock synchronization mode
        /// attribute.
        /// </summary>
        private static bool IsSendClockAlignmentSupported(IConfigBase interfaceSubmodule)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIrtSendClockSynchronizationMode", attributeAccessCode, 0);

            return attributeAccessCode.IsOkay;
        }
    }
}
