/*
 * Looks up the node-carrier component of a partner interface's configuration object through its
 * AcfManager. A null interface throws ArgumentNullException, and a missing component throws
 * InvalidOperationException instead of returning null, so callers can chain onto the result
 * directly.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class NodeCarrierIEQuery : INodeCarrierIEQuery
    {
        public INodeCarrierIE GetNodeCarrier(ICoreObject partnerInterface)
        {
            if (partnerInterface == null)
            {
                throw new System.ArgumentNullException(nameof(partnerInterface));
            }

            // The `as` cast turns a component that does not implement INodeCarrierIE into null,
            // which the next check reports.
            var nodeCarrierIE = partnerInterface.GetConfigObject().AcfManager.GetSingleAcfByInterface(typeof(INodeCarrierIE)) as INodeCarrierIE;
            if (nodeCarrierIE == null)
            {
                throw new System.InvalidOperationException($"{nameof(INodeCarrierIE)} cannot be loaded");
            }

            return nodeCarrierIE;
        }
    }
}
