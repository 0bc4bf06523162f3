/*
 * Adds PnIoForcedRedundancyLevel with value 0 to an interface, but only if its
 * PnIoPrmBeginPrmEndSequenceSupported attribute reads true.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal class S2CapableInterfaceHandler : IS2CapableInterfaceHandler
    {
        public void AddAttributeToNormConformInterface(IConfigBase s2CapableInterface)
        {
            if (IsNormConform(s2CapableInterface))
            {
                var attributeAccessResult = new AttributeAccessCode();
                // The value read here is ignored; only the access code matters. An interface that
                // already has the attribute keeps its value, so running the conversion again
                // changes nothing.
                s2CapableInterface.AttributeAccess.GetAnyAttribute<uint>("PnIoForcedRedundancyLevel", attributeAccessResult, 0u);

                if (attributeAccessResult.Code == AttributeAccessCode.AccessCode.NotAvailable)
                {
                    s2CapableInterface.AttributeAccess.AddAnyAttribute<uint>("PnIoForcedRedundancyLevel", null, 0u, false, true);
                }
            }
        }

        private bool IsNormConform(IConfigBase decentralInterface)
        {
            // false is the fallback, so the interface is treated as not norm-conform when the
            // attribute cannot be read.
            return decentralInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoPrmBeginPrmEndSequenceSupported", new AttributeAccessCode(), false);
        }
    }
}
