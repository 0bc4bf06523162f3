/*
 * Shows a provider's delay as text, or DefaultValue when there is no provider data.
 */
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  public class ProviderDelayAdapter : ProviderPropertyAdapterBase
  {
    public ProviderDelayAdapter(IProviderData providerData)
      : base(providerData, "SafetyProviderDelay")
    {
    }

    protected override object GetPropertyValue()
    {
      return ProviderData?.ProviderDelay.ToString() ?? DefaultValue;
    }
  }
}
