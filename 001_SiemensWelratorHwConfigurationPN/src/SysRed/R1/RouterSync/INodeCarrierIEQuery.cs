/*
 * Looks up the Ethernet node carrier for a partner interface given as a core object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal interface INodeCarrierIEQuery
    {
        INodeCarrierIE GetNodeCarrier(ICoreObject partnerInterface);
    }
}
