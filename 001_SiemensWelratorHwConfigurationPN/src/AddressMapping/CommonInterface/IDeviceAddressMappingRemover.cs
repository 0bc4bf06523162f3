/*
 * Deletes I-device transfer areas by converting each given core object to its config object. The
 * list, together with the interface submodule's config object, goes to
 * DeleteIDeviceTransferAreaBLAspect, whose result is returned.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
  public class IDeviceAddressMappingRemover : IIDeviceAddressMappingRemover
  {
    public bool DeleteTransferAreas(ICoreObject interfaceSubmodule, IList<ICoreObject> transferAreasToDelete)
    {
      // Both arguments are checked before any conversion starts, so nothing is touched on null
      // input.
      if (interfaceSubmodule == null)
        throw new ArgumentNullException(nameof (interfaceSubmodule));
      if (transferAreasToDelete == null)
        throw new ArgumentNullException(nameof (transferAreasToDelete));
      DeleteIDeviceTransferAreaBLAspect transferAreaBlAspect = new DeleteIDeviceTransferAreaBLAspect();
      List<IConfigObject> configObjectList = new List<IConfigObject>();
      // Conversion keeps the caller's order, and an empty input list is passed on as an empty
      // list.
      foreach (ICoreObject transferArea in (IEnumerable<ICoreObject>) transferAreasToDelete)
        configObjectList.Add((IConfigObject) transferArea.GetConfigObject());
      return transferAreaBlAspect.DeleteTransferAreas(interfaceSubmodule.GetConfigObject(), configObjectList);
    }
  }
}
