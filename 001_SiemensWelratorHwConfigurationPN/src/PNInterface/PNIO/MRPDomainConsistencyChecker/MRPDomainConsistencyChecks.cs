/*
 * Consistency checks for the interface submodules of a redundant device, comparing an interface
 * with its redundant partner submodule. Both public entry points lead to
 * GetAndCheckPartnerSubmodule, which finds the partner and passes the pair to
 * CheckPartnerInterfaceMRPDomain. A pair only fails when both interfaces sit on the same subnet,
 * the device does not support different MRP domains, and the active media redundancy domains of
 * the two interfaces are different objects. Every other case, including a missing interface,
 * partner or subnet, counts as consistent.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MRPDomainConsistencyChecker
{
  internal class MRPDomainConsistencyChecks
  {
    /// <summary>
    /// A null data throws, but a data whose ConfigObject has no core object passes as consistent
    /// without any check.
    /// </summary>
    public bool CheckMRPDomainOnRedundantDevice(ICheckConsistencyMethodData data)
    {
      if (data == null)
        throw new ArgumentNullException(nameof (data));
      ICoreObject interfaceSubmodule = data.ConfigObject.CoreObject;
      return interfaceSubmodule == null || this.GetAndCheckPartnerSubmodule(interfaceSubmodule);
    }

    /// <summary>
    /// Unlike the data-based overload, this one throws on a null submodule instead of treating it
    /// as consistent.
    /// </summary>
    public bool CheckPartnerInterfaceMRPDomainOnRedundantDevice(
      ICoreObject interfaceSubmodule)
    {
      if (interfaceSubmodule == null)
        throw new ArgumentNullException(nameof (interfaceSubmodule));
      return this.GetAndCheckPartnerSubmodule(interfaceSubmodule);
    }

    private bool GetAndCheckPartnerSubmodule(ICoreObject interfaceSubmodule)
    {
      if (interfaceSubmodule == null)
        return true;
      ICoreObject redundantPartnerSubmodule = HSystemBasics.GetRedundantPartnerSubmodule(interfaceSubmodule);
      // An interface with no redundant partner has nothing to compare, so it passes.
      return redundantPartnerSubmodule == null || this.CheckPartnerInterfaceMRPDomain(interfaceSubmodule, redundantPartnerSubmodule);
    }

    private bool CheckPartnerInterfaceMRPDomain(
      ICoreObject interfaceSubmodule,
      ICoreObject partnerInterface)
    {
      ICoreObject subnetOfInterface1 = NavigationUtilities.GetSubnetOfInterface(interfaceSubmodule);
      ICoreObject subnetOfInterface2 = NavigationUtilities.GetSubnetOfInterface(partnerInterface);
      // The subnets are compared by reference. If the interface is not on a subnet, or the partner
      // is on another subnet, the MRP domains do not have to match.
      if (subnetOfInterface1 == null || (object) subnetOfInterface2 != (object) subnetOfInterface1)
        return true;
      if (new DifferentMrpDomainSupportedFactory().GetDifferentMrpDomainSupported(interfaceSubmodule.GetConfigObject()).IsDifferentMrpDomainSupported())
        return true;
      // The collection holds only the two interfaces, so the active-domain lookups below see just
      // this pair.
      IConfigObjectCollection interfaceCollection = ((IConfigObject) subnetOfInterface1.GetConfigObject()).ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
      interfaceCollection.AddCoreObject(interfaceSubmodule);
      interfaceCollection.AddCoreObject(partnerInterface);
      ICoreObject interfaceMrpDomain = DomainManagementUtility.GetActiveMediaRedundancyDomainOfInterface(interfaceCollection, interfaceSubmodule.GetConfigObject())?.CoreObject;
      ICoreObject partnerMrpDomain = DomainManagementUtility.GetActiveMediaRedundancyDomainOfInterface(interfaceCollection, partnerInterface.GetConfigObject())?.CoreObject;
      // Reference equality, so the check also passes when neither interface has an active domain,
      // because null equals null.
      return (object) interfaceMrpDomain == (object) partnerMrpDomain;
    }
  }
}
