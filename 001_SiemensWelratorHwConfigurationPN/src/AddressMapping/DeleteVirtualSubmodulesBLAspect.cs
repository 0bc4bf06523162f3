/*
 * Removes listed virtual submodules from a virtual I-device while leaving their modules in place,
 * then repairs the rest. The remaining submodules are read sorted by PositionNumber, and a
 * reverse-direction flag is cleared where a submodule's own mapping number differs from its
 * predecessor's. Renumbering depends on Modus3, checked on the parent of the virtual I-device.
 * With Modus3, only the module of the last deleted submodule is renumbered; otherwise, all sorted
 * submodules are.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping
{
  internal class DeleteVirtualSubmodulesBLAspect : Aspect._Interface.IDeleteVirtualSubmodulesBLAspect
  {
    private IConfigBase m_virtualIDevice;

    public DeleteVirtualSubmodulesBLAspect(IConfigBase virtualIDevice)
    {
      if (virtualIDevice == null)
        throw new ArgumentNullException(nameof (virtualIDevice));
      this.m_virtualIDevice = virtualIDevice;
    }

    public void DeleteVirtualSubmodules(List<IConfigObject> virtualSubmodulesToDelete)
    {
      IConfigBase parentConfigObject = (IConfigBase) null;
      List<IConfigObject> virtualSubmodules = NavigationUtilities.GetVirtualSubmodules((IConfigObject) this.m_virtualIDevice);
      for (int index = 0; index < virtualSubmodules.Count; ++index)
      {
        if (virtualSubmodulesToDelete.Contains(virtualSubmodules[index]))
        {
          // Only the parent of the last matching submodule is kept; when deletions span several
          // modules, the other modules are not renumbered in the Modus3 branch.
          parentConfigObject = virtualSubmodules[index].LinkAccess.ParentObject;
          PnObjectUtilities.DeleteObject((IConfigBase) virtualSubmodules[index]);
        }
      }
      IList<IConfigBase> submodulesSorted = VirtualObjectsUtility.GetVirtualSubmodulesSorted(this.m_virtualIDevice, "PositionNumber");
      int previousAddressMappingNumber = -1;
      int addressMappingNumber = 0;
      bool anyAttribute1 = false;
      foreach (IConfigObject configObject in (IEnumerable<IConfigBase>) submodulesSorted)
      {
        anyAttribute1 = configObject.AttributeAccess.GetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", new AttributeAccessCode(), false);
        addressMappingNumber = PnAttributeUtility.GetAddressMappingNumber(configObject);
        // Example: mapping numbers 4, 4, 6 with the third submodule flagged. Since 6 differs from
        // 4, its flag is cleared; otherwise renumbering would give it the number of a submodule
        // from another group.
        if (anyAttribute1 && previousAddressMappingNumber != addressMappingNumber)
          configObject.AttributeAccess.SetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", false);
        previousAddressMappingNumber = addressMappingNumber;
      }
      if (new AddressMappingCommonBLAspect((IConfigObject) ((IConfigObject) this.m_virtualIDevice).LinkAccess.ParentObject).IsIDeviceModus3())
      {
        // When nothing was deleted, the parent stays null and this branch renumbers nothing.
        if (parentConfigObject != null)
          new ReArrangePositionNumbersBLAlspect((IConfigObject) this.m_virtualIDevice).ReArrangePositionNumbersOfModule((IConfigObject) parentConfigObject);
      }
      else
        new ReArrangePositionNumbersBLAlspect((IConfigObject) this.m_virtualIDevice).ReArrangePositionNumbers(submodulesSorted);
    }
  }
}
