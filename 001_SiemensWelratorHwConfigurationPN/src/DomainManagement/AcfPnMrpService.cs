/*
 * Makes two named methods callable on the manager's base actions while this ACF is loaded, unless
 * the context is temporary. "GetRingParticipants" finds the media redundancy domain of the calling
 * interface submodule, gets the rings of that domain's subnet, and returns the members of the
 * first ring that contains the caller. "GetDomainParticipants" returns the interface submodules
 * linked to that domain. Both handlers write an IConfigBase array into methodData.ReturnValue, and
 * the array is empty whenever a lookup step finds nothing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Aspects;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Collections.Generic;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
  [Acf("AcfPnMrpService", 15, 0, 0, 0)]
  public class AcfPnMrpService : AcfSingletonBase
  {
    public AcfPnMrpService(IAcfInfo acfInfo)
      : base(acfInfo)
    {
    }


    #region Overrides of Acf

    /// <inheritdoc/>
    public override void InitAcf(IAcfManager acfManager)
    {
      // A null manager returns before base initialization, so nothing gets registered.
      if (acfManager == null)
      {
        return;
      }

      base.InitAcf(acfManager);

      // Registration runs after base.InitAcf, once base initialization is complete.
      InitActions(acfManager);
    }


    /// <inheritdoc/>
    public override void PrepareRemove(IAcfManager acfManager)
    {
      if (acfManager == null)
      {
        return;
      }

      base.PrepareRemove(acfManager);

      // Unregistration runs after base.PrepareRemove and has the same temporary-context check as
      // InitActions, so it undoes exactly what InitActions did.
      CloseActions(acfManager);
    }

    #endregion


    #region Action

    private static void GenericMethod_GetRingParticipants(IMethodData methodData)
    {
      // The empty result is set first, so each early return below hands back an empty array and
      // never leaves the return value unset.
      methodData.ReturnValue = new IConfigBase[0];

      IConfigBase mrpDomain = GetMRPDomain(methodData.ConfigObject);
      if (mrpDomain == null)
      {
        return;
      }

      List<IConfigObjectCollection> rings = GetRings(mrpDomain);
      if (rings == null)
      {
        return;
      }

      // If the caller belongs to none of the rings, the result stays the empty array set above.
      IConfigObjectCollection  ringCollection = RingContainsCPU(methodData.ConfigObject, rings);
      if (ringCollection == null)
      {
        return;
      }

      IConfigBase[] participants = new IConfigBase[ringCollection.Count];
      ringCollection.CopyTo(participants, 0);
      methodData.ReturnValue = participants;
    }


    private static void GenericMethod_GetDomainParticipants(IMethodData methodData)
    {
      IConfigBase mrpDomain = GetMRPDomain(methodData.ConfigObject);

      if (mrpDomain != null)
      {
        // The participants are the objects linked to the domain under
        // DomainData.InterfaceSubmodules, copied into an array of the same size.
        IConfigLinkCollection    linkCollection = ((IConfigObject)mrpDomain).LinkAccess.GetLinkCollection((int)DomainData.InterfaceSubmodules);
        IConfigBase[] configObjectArray = new IConfigBase[linkCollection.Count];
        linkCollection.CopyTo(configObjectArray, 0);
        methodData.ReturnValue = configObjectArray;
        return;
      }

      methodData.ReturnValue = new IConfigBase[0];
    }


    private static void InitActions(IConfigObject acfManager)
    {
      // In a temporary context no methods are registered at all.
      if (!acfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
      {
        IBaseActions baseAction = acfManager.BaseActions;

        if (baseAction != null)
        {
          // Both names are unregistered before they are registered, so a repeated InitAcf starts
          // from no earlier registration under these names.
          baseAction.UnregisterMethod("GetRingParticipants");
          baseAction.UnregisterMethod("GetDomainParticipants");

          baseAction.RegisterMethod("GetRingParticipants", 
                                    GenericMethod_GetRingParticipants);

          baseAction.RegisterMethod("GetDomainParticipants",
                                     GenericMethod_GetDomainParticipants);
        }
      }
    }


    private static void CloseActions(IConfigObject acfManager)
    {
      if (!acfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
      {
        IBaseActions baseAction = acfManager.BaseActions;

        if (baseAction != null)
        {
          baseAction.UnregisterMethod("GetRingParticipants");
          baseAction.UnregisterMethod("GetDomainParticipants");
        }
      }
    }


    private static IConfigBase GetMRPDomain(IConfigBase cpuInterfaceSubmodule)
    {
      IConfigBase mrpDomain = null;

      if (cpuInterfaceSubmodule != null)
      {
        mrpDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(cpuInterfaceSubmodule);
      }
      return mrpDomain;
    }


    private static List<IConfigObjectCollection> GetRings(IConfigBase mrpDomain)
    {
      // The subnet linked to the domain is cast with as, so an object that is not an IConfigObject
      // is passed on as null.
      IConfigObjectCollection interfaceCollectionOfCar = NavigationUtilities.GetInterfacesOfSubnet(mrpDomain.LinkAccess.GetLinkedObject((int)DomainData.Subnet) as IConfigObject);

      if (interfaceCollectionOfCar != null)
      {
        return PnTopologyUtilities.GetRings(interfaceCollectionOfCar);
      }
      return null;
    }


    private static IConfigObjectCollection RingContainsCPU(IConfigBase        cpuInterfaceSubmodule,
                                                       List<IConfigObjectCollection> allRings)
    {
      // A linear scan that returns the first ring holding the caller's ConfigObject; rings later
      // in the list are never checked.
      foreach (IConfigObjectCollection allRing in allRings)
      {
        if (allRing.Contains(cpuInterfaceSubmodule.ConfigObject))
        {
          return allRing;
        }
      }
      return null;
    }


    #endregion
  }
}
