/*
 * Gives the lowest position numbers that virtual modules and submodules start from when they are
 * renumbered. It also reports whether the wrapped virtual I-device has the PnIDeviceModus3
 * attribute set. ReArrangePositionNumbersBLAlspect combines both to pick its first number.
 */
using System;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping
{
  internal class AddressMappingCommonBLAspect : Aspect._Interface.IAddressMappingCommonBLAspect
  {
    private Basics.Basics.IConfigObject m_virtualIDevice;

    /// <summary>
    /// Starting number used instead of MinVirtualSubmoduleNumber when IsIDeviceModus3 returns true.
    /// </summary>
    public int MinVirtualSubmoduleNumberModus3
    {
      get
      {
        return 1;
      }
    }

    public int MinVirtualSubmoduleNumber
    {
      get
      {
        return 1000;
      }
    }

    public int MinVirtualModuleNumber
    {
      get
      {
        return 1;
      }
    }

    public AddressMappingCommonBLAspect(Basics.Basics.IConfigObject virtualIDevice)
    {
      if (virtualIDevice == null)
        throw new System.ArgumentNullException(nameof (virtualIDevice));
      this.m_virtualIDevice = virtualIDevice;
    }

    public bool IsIDeviceModus3()
    {
      if (this.m_virtualIDevice != null)
      {
        Basics.Basics.AttributeAccessCode attributeAccessCode = new Basics.Basics.AttributeAccessCode();
        return this.m_virtualIDevice.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceModus3", attributeAccessCode, false);
      }
      return false;
    }
  }
}
