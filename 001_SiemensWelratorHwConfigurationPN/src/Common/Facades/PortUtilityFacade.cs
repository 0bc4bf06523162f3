using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades
{
    /// <summary>The port helpers of <see cref="PortUtility"/>, as an object that can be handed in (and replaced).</summary>
    internal class PortUtilityFacade : IPortUtility
    {
        public bool IsMediumDuplexValueSupported(byte currentPortMediumDuplex, IConfigObject targetPort)
        {
            return PortUtility.IsMediumDuplexValueSupported(currentPortMediumDuplex, targetPort);
        }

        /// <summary>The transmission medium/duplex the target port's type sets by default ("PnEthernetMediumDuplex" of its type); 0 without one.</summary>
        public uint GetMediumDuplexDefaultValue(IConfigObject targetPort)
        {
            ITypeAttributeInfo info = targetPort?.AttributeAccess.GetTypeAttribute("PnEthernetMediumDuplex");
            int value = 0;
            return info != null && info.GetValueAsInt32(out value) ? (uint)value : 0U;
        }

        public string GetMediumDuplexName(IConfigObject port, uint value)
        {
            return PortUtility.GetMediumDuplexName(port, value);
        }

        public string GetPortName(IConfigObject port)
        {
            return PortUtility.GetPortName(port);
        }
    }
}
