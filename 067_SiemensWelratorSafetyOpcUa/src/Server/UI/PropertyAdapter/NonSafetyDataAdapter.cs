/*
 * Shows a provider's non-safety data list from its object mapping, or DefaultValue when the
 * provider data is missing or the list is empty.
 */
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  public class NonSafetyDataAdapter : ProviderPropertyAdapterBase
  {
    public NonSafetyDataAdapter(IProviderData providerData)
      : base(providerData, "NonSafetyData")
    {
    }

    protected override object GetPropertyValue()
    {
      var dataTypeList = ProviderData?.ObjectMapping.NonSafetyData;
      if (!string.IsNullOrEmpty(dataTypeList))
        return dataTypeList;

      return DefaultValue;
    }
  }
}
