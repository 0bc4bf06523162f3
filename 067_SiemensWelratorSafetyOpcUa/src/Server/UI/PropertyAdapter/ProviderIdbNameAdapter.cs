/*
 * Shows, read-only, the block name of the instance block of the provider found on the CPU, or
 * DefaultValue when that provider has no instance.
 */
using Siemens.Automation.Basics.Metadata.DynamicProperties;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Hmi.IdBlock;
using Siemens.Welrator.Safety.OpcUa.Server.Uidi;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  public class ProviderIdbNameAdapter : ProviderPropertyAdapterBase
  {
    public ProviderIdbNameAdapter(IProviderData providerData, IFCpu fCpu)
      : base(providerData, "ProviderIdbName")
    {
      ReadOnly = true;
      // The provider is looked up once here, so every later read uses this same provider object.
      m_Provider = GetProvider(fCpu);
    }

    protected override object GetPropertyValue()
    {
      if (!m_Provider.HasInstance)
        return DefaultValue;

      return m_Provider.Instance.Block.BlockName;
    }

    private readonly IFOpcUaProvider m_Provider;
  }
}
