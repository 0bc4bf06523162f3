/*
 * Gives the virtual submodules of a virtual I-device consecutive position numbers in the order of
 * the list passed in, writing the same value to PositionNumber and PnAddressMappingNumber. The
 * first number and the object that receives it depend on the subslot setting of the I-device's
 * parent and on the Modus3 flag. Callers pass either all submodules sorted by PositionNumber or
 * only those of one module.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping
{
  internal class ReArrangePositionNumbersBLAlspect
  {
    private IConfigObject m_virtualIDevice;

    public ReArrangePositionNumbersBLAlspect(IConfigObject virtualIDevice)
    {
      if (virtualIDevice == null)
        throw new ArgumentNullException(nameof (virtualIDevice));
      this.m_virtualIDevice = virtualIDevice;
    }

    protected void ReArrangePositionNumbers()
    {
      IList<IConfigBase> submodulesSorted = VirtualObjectsUtility.GetVirtualSubmodulesSorted(this.m_virtualIDevice, "PositionNumber");
      this.ReArrangePositionNumbers(submodulesSorted);
    }

    public void ReArrangePositionNumbers(IList<IConfigBase> virtualSubmodules)
    {
      bool anyAttribute = PnAttributeUtility.GetIDeviceUseSubslot(this.m_virtualIDevice.LinkAccess.ParentObject);
      AddressMappingCommonBLAspect mappingCommonBlAspect1 = new AddressMappingCommonBLAspect(this.m_virtualIDevice);
      bool isIDeviceModus3 = mappingCommonBlAspect1.IsIDeviceModus3();
      int submoduleNumberModus3 = mappingCommonBlAspect1.MinVirtualSubmoduleNumberModus3;
      int virtualSubmoduleNumber = mappingCommonBlAspect1.MinVirtualSubmoduleNumber;
      int moduleNumber = mappingCommonBlAspect1.MinVirtualModuleNumber;
      // The start is 1 with Modus3 and 1000 without it. When subslots are not used, the module
      // start of 1 overrides both.
      int firstPositionNumber = isIDeviceModus3 ? submoduleNumberModus3 : virtualSubmoduleNumber;
      if (!anyAttribute)
        firstPositionNumber = moduleNumber;
      int positionNumber = firstPositionNumber;
      foreach (IConfigBase virtualSubmodule in (IEnumerable<IConfigBase>) virtualSubmodules)
      {
        // A reverse-direction submodule steps back one so that it shares its predecessor's number;
        // for example, A, B (reverse), C starting at 1000 get 1000, 1000, 1001.
        if (((IConfigObject) virtualSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnIsReverseDirectionVirtualSubmodule", new AttributeAccessCode(), false))
          --positionNumber;
        // Without subslots, the number is written to the submodule's parent module.
        IConfigBase tmpObj = anyAttribute ? virtualSubmodule : ((IConfigObject) virtualSubmodule).LinkAccess.ParentObject;
        // Objects that already hold the computed position number are left unchanged.
        if (positionNumber != AttributeUtilities.GetPositionNumber(tmpObj))
        {
          ((IConfigObject) tmpObj).AttributeAccess.SetAnyAttribute<int>("PositionNumber", positionNumber);
          ((IConfigObject) tmpObj).AttributeAccess.SetAnyAttribute<int>("PnAddressMappingNumber", positionNumber);
        }
        ++positionNumber;
      }
    }

    public void ReArrangePositionNumbersOfModule(IConfigBase virtualModule)
    {
      IList<IConfigBase> submodulesOfModuleSorted = VirtualObjectsUtility.GetVirtualSubmodulesOfModuleSorted(virtualModule, "PositionNumber");
      // A null list from the utility is turned into an ArgumentException.
      if (submodulesOfModuleSorted == null)
        throw new ArgumentException("Unable to retrieve virtual submodules.");
      this.ReArrangePositionNumbers(submodulesOfModuleSorted);
    }
  }
}
