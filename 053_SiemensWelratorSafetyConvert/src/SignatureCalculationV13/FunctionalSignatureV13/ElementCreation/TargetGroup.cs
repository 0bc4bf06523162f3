/*
 * Lists the target groups that a signature element maps to, each with an explicit integer value.
 */
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Mapping of Signature elem to targetgroup in interface
    /// </summary>
    [UsedImplicitly]
    public enum TargetGroup
    {
        /// <summary>
        /// Values run from 0 to 7 and are fixed explicitly, so renumbering changes any stored or
        /// cast integer form.
        /// </summary>
        PeripheryReceiveIdb = 0,
        VirtualPeripherySendIdbs = 1,
        VirtualQConvertContainer = 2,
        VirtualChannelDriverContainer = 3,
        QConvertWirings = 4,
        ChannelWirings = 5,
        ChannelSendWirings = 6,
        VirtualPeripherySendWirings = 7
    }
}
