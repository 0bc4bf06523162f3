/*
 * Declares a business-logic aspect for reading domains of a given PnDomainType from a subnet. It
 * can fetch one domain by name, or all domains of that type as core objects or as NamedValue
 * entries.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Automation.FrameApplication.ApplicationFramework;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface ISubnetToDomainNavigatorBLAspect : IBLAspect
    {
        /// <summary>
        /// Returns an IConfigBase, while the list lookup returns ICoreObject items.
        /// </summary>
        IConfigBase GetDomainFromSubnet(string domainName, PnDomainType pnDomainType);

        /// <summary>
        /// Takes the same PnDomainType filter as GetDomainsFromSubnet but yields NamedValue items
        /// instead of core objects.
        /// </summary>
        IList<NamedValue> GetDomainsFromSubnetAsNamedValueList(PnDomainType pnDomainType);

        IList<ICoreObject> GetDomainsFromSubnet(PnDomainType pnDomainType);
    }
}
