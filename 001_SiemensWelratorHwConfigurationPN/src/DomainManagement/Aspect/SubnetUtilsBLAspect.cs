/*
 * Tells whether a core object is an Ethernet subnet by reading the NetType of its ISubnetData
 * attribute set.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.Model;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class SubnetUtilsBLAspect : ISubnetUtilsBLAspect
    {
        public bool IsEthernetSubnet(ICoreObject subnet)
        {
            // Since the codemodole does not have the NetType attribute, we need to check that the attribyte is not null
            bool isEthernetSubnet = false;
            if (subnet != null)
            {
                // An object without an ISubnetData attribute set gives null here. Like a null
                // subnet or any other NetType, that ends in false.
                ISubnetData subnetData = subnet.GetAttributeSet(typeof(ISubnetData), false) as ISubnetData;
                if (subnetData != null && subnetData.NetType == AttributeValues.Nettype.Netethernet)
                {
                    isEthernetSubnet = true;
                }
            }

            return isEthernetSubnet;
        }
    }
}
