/*
 * Overrides how the device address-mode flags are obtained, preferring an attribute on the ACF
 * manager's config object over the inherited behaviour. The single override reads that attribute
 * as a uint and returns it only when the access code reports success; otherwise it defers to the
 * base class.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    using System;
    using System.Linq;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    [Acf("AcfPnIDeviceSdbStrategyPanel", 12, 0, 0, 0)]
    internal class AcfPnIDeviceSdbStrategyPanel : AcfPnDeviceSdbStrategyCP
    {
        public AcfPnIDeviceSdbStrategyPanel(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Reads the operationmodes flags from the the IConfig Object called by the acf.
        /// </summary>
        /// <returns>Operation modes flags</returns>
        public override uint GetDeviceAddressMode()
        {
            // A fresh access code is needed for each read because it carries that call's success
            // status.
            AttributeAccessCode attrCode = new AttributeAccessCode();
            uint pnIoAddrModeFlag = this.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(
                                        "PnIoAddressModeFlags",
                                        attrCode,
                                        5u);

            // Success is judged only by the access code, not by the value returned.
            if (attrCode.IsOkay)
            {
                return pnIoAddrModeFlag;
            }
            else
            {
                // If the attribute read fails, the inherited logic supplies the flags instead.
                return base.GetDeviceAddressMode();
            }
        }
    }
}
