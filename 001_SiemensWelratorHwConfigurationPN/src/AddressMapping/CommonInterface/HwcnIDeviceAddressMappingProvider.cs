/*
 * Hands out one address-mapping creator and one remover per provider, building each on first
 * access and returning that same instance afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.CommonInterface
{
  public class HwcnIDeviceAddressMappingProvider : IHwcnIDeviceAddressMappingProvider
  {
    private IIDeviceAddressMappingCreator m_addressMappingCreator;
    private IIDeviceAddressMappingRemover m_addressMappingRemover;

    public IIDeviceAddressMappingCreator AddressMappingCreator
    {
      get
      {
        // No creator exists until a caller first asks for one; the remover below follows the same
        // pattern.
        if (this.m_addressMappingCreator == null)
          this.m_addressMappingCreator = (IIDeviceAddressMappingCreator) new IDeviceAddressMappingCreator();
        return this.m_addressMappingCreator;
      }
    }

    public IIDeviceAddressMappingRemover AddressMappingRemover
    {
      get
      {
        if (this.m_addressMappingRemover == null)
          this.m_addressMappingRemover = (IIDeviceAddressMappingRemover) new IDeviceAddressMappingRemover();
        return this.m_addressMappingRemover;
      }
    }
  }
}
