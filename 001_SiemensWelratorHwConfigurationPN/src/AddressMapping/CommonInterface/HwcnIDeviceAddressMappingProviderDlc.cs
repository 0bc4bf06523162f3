/*
 * Exposes the I-device address-mapping provider as a DLC by forwarding every creator or remover
 * request to an inner HwcnIDeviceAddressMappingProvider built in the constructor. Each DLC
 * instance, including each clone, therefore has its own lazily built creator and remover.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
  public class HwcnIDeviceAddressMappingProviderDlc : DlcBase, IHwcnIDeviceAddressMappingProvider
  {
    private IHwcnIDeviceAddressMappingProvider m_HwcnAddressMappingProvider;

    public IIDeviceAddressMappingCreator AddressMappingCreator
    {
      get
      {
        return this.m_HwcnAddressMappingProvider.AddressMappingCreator;
      }
    }

    public IIDeviceAddressMappingRemover AddressMappingRemover
    {
      get
      {
        return this.m_HwcnAddressMappingProvider.AddressMappingRemover;
      }
    }

    public HwcnIDeviceAddressMappingProviderDlc()
    {
      this.m_HwcnAddressMappingProvider = (IHwcnIDeviceAddressMappingProvider) new HwcnIDeviceAddressMappingProvider();
    }

    public override bool Attach(IWorkingContext workingContext)
    {
      // A null context is rejected here before the base class sees it.
      if (workingContext == null)
        throw new ArgumentNullException(nameof (workingContext));
      return base.Attach(workingContext);
    }

    public override IDlc Clone(IWorkingContext workingContext)
    {
      IDlc dlc = (IDlc) new HwcnIDeviceAddressMappingProviderDlc();
      // A clone that cannot attach to the given context is dropped, and null is returned instead.
      if (!dlc.Attach(workingContext))
        return (IDlc) null;
      return dlc;
    }
  }
}
