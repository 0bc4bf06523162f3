/*
 * Shows a provider's output signal list from its object mapping, or DefaultValue when the provider
 * data is missing or the list is empty.
 */
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  public class OutputSignalsAdapter : ProviderPropertyAdapterBase
  {
    public OutputSignalsAdapter(IProviderData providerData) : base(providerData, "OutputSignals")
    {
    }

    protected override object GetPropertyValue()
    {
      var dataTypeList = ProviderData?.ObjectMapping.OutputSignals;
      if (!string.IsNullOrEmpty(dataTypeList))
        return dataTypeList;

      return DefaultValue;
    }
  }
}
