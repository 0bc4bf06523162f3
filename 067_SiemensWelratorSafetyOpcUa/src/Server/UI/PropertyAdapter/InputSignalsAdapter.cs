/*
 * Shows a provider's input signal list from its object mapping, or DefaultValue when the provider
 * data is missing or the list is empty.
 */
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  public class InputSignalsAdapter : ProviderPropertyAdapterBase
  {
    public InputSignalsAdapter(IProviderData providerData)
      : base(providerData, "InputSignals")
    {
    }

    protected override object GetPropertyValue()
    {
      var dataTypeList = ProviderData?.ObjectMapping.InputSignals;
      if (!string.IsNullOrEmpty(dataTypeList))
        return dataTypeList;

      return DefaultValue;
    }
  }
}
