/*
 * Removes virtual modules from a virtual I-device and repairs what is left. Each virtual submodule
 * found in the given list causes its parent module to be deleted. The remaining submodules are
 * then read back sorted by PositionNumber, and stale reverse-direction flags are cleared. Finally,
 * ReArrangePositionNumbersBLAlspect renumbers them in that order.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping
{
  internal class DeleteVirtualModulesBLAspect : Aspect._Interface.IDeleteVirtualModulesBLAspect
  {
    private IConfigObject m_virtualIDevice;

    public DeleteVirtualModulesBLAspect(IConfigBase virtualIDevice)
    {
      if (virtualIDevice == null)
        throw new ArgumentNullException(nameof (virtualIDevice));
      this.m_virtualIDevice = (IConfigObject)virtualIDevice;
    }

    public void DeleteVirtualModules(List<IConfigObject> virtualSubmodulesToDelete)
    {
      List<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(this.m_virtualIDevice);
      IConfigBase parentConfigObject = (IConfigBase) null;
      for (int index = 0; index < virtualSubmodules.Count; ++index)
      {
        parentConfigObject = virtualSubmodules[index].LinkAccess.ParentObject;
        // Deleting the parent removes the whole module, so the listed submodule's siblings go with
        // it.
        if (virtualSubmodulesToDelete.Contains(virtualSubmodules[index]))
          PnObjectUtilities.DeleteObject(parentConfigObject);
      }
      IList<IConfigBase> submodulesSorted = VirtualObjectsUtility.GetVirtualSubmodulesSorted(this.m_virtualIDevice, "PositionNumber");
      int previousMappingNumber = -1;
      int mappingNumber = 0;
      foreach (IConfigObject configObject in (IEnumerable<IConfigBase>) submodulesSorted)
      {
        parentConfigObject = configObject.LinkAccess.ParentObject;
        bool anyAttribute = configObject.AttributeAccess.GetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", new AttributeAccessCode(), false);
        mappingNumber = PnAttributeUtility.GetAddressMappingNumber((IConfigObject) parentConfigObject);
        // Renumbering gives a reverse-direction submodule its predecessor's number, so the flag
        // only holds within one mapping group. For example, with parent mapping numbers 3, 3, 5
        // and the third submodule flagged, 5 differs from 3, so its flag is cleared.
        if (anyAttribute && previousMappingNumber != mappingNumber)
          configObject.AttributeAccess.SetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", false);
        previousMappingNumber = mappingNumber;
      }
      new ReArrangePositionNumbersBLAlspect(this.m_virtualIDevice).ReArrangePositionNumbers(submodulesSorted);
    }
  }
}
