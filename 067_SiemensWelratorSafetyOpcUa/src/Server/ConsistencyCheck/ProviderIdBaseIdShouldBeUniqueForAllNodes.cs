/*
 * Checks the one provider taken from the check input's base data against every other provider of
 * the CPU. The check fails when a provider whose safety data differs shares identifiers with it
 * under any of three separate rules; equal safety data never fails. Name falls back to "Unknown"
 * when the base data is not provider data.
 */
using System.Linq;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
  /// <summary>
  /// Providers with different safety data need unique IDs. SafetyBaseId and SafetyProviderId are compared,
  /// a provider without SafetyProviderId is compared by its provider id and one without SafetyBaseId by its base id.
  /// </summary>
  internal class ProviderIdBaseIdShouldBeUniqueForAllNodes : FOpcCheck
  {
    private IProviderData ProviderData => Input.BaseData as IProviderData;
    public override string Name => ProviderData?.BrowseName ?? "Unknown";
    public ProviderIdBaseIdShouldBeUniqueForAllNodes(ICheckInput input) : base(input)
    {
    }

    public override OpcUaFeedbackResult Run()
    {
      // The provider under check is taken out of the CPU's provider list, so it is not compared
      // with itself.
      var providerDataList = FCpu.FOpcUaProviders().Except(ProviderData.AsEnumerable());

      bool hasSafetyBaseId = ProviderData.ObjectMapping.HasSafetyBaseId;
      bool hasSafetyProviderId = ProviderData.ObjectMapping.HasSafetyProviderId;

      // Candidates are only providers where both sides have safety data and that data differs.
      var providerDataListWithStructure =
        providerDataList.Where(o => o.ObjectMapping.HasSafetyData && ProviderData.ObjectMapping.HasSafetyData &&
                                    !o.ObjectMapping.SafetyData.Equals(ProviderData.ObjectMapping.SafetyData));

      // Both sides have a SafetyBaseId and a SafetyProviderId: both must match.
      var providerMappedToBaseProviders =
        providerDataListWithStructure.Where(p => p.ObjectMapping.HasSafetyBaseId && 
                                                 p.ObjectMapping.HasSafetyProviderId && 
                                                 hasSafetyBaseId && hasSafetyProviderId && 
                                                 p.ObjectMapping.SafetyBaseId.Equals(ProviderData.ObjectMapping.SafetyBaseId) && 
                                                 p.ObjectMapping.SafetyProviderId.Equals(ProviderData.ObjectMapping.SafetyProviderId));

      // Both sides have a SafetyBaseId but no SafetyProviderId: SafetyBaseId and ProviderId must
      // match.
      var unmappedToBaseProviders = providerDataListWithStructure.Where(p =>
        p.ObjectMapping.HasSafetyBaseId &&
        !p.ObjectMapping.HasSafetyProviderId &&
        hasSafetyBaseId &&
        !hasSafetyProviderId &&
        p.ObjectMapping.SafetyBaseId.Equals(ProviderData.ObjectMapping.SafetyBaseId) &&
        p.ProviderId.Equals(ProviderData.ProviderId));

      // Neither side has a SafetyBaseId but both have a SafetyProviderId: BaseId and
      // SafetyProviderId must match. A pair where only one side has a SafetyBaseId fits none of
      // the three rules and passes.
      var unmappedProviders = providerDataListWithStructure.Where(p =>
        !p.ObjectMapping.HasSafetyBaseId &&
        !hasSafetyBaseId &&
        p.ObjectMapping.HasSafetyProviderId &&
        hasSafetyProviderId &&
        p.BaseId.Equals(ProviderData.BaseId) &&
        p.ObjectMapping.SafetyProviderId.Equals(ProviderData.ObjectMapping.SafetyProviderId));

      // Any match in any rule fails with FailedCheckState, naming the checked provider by browse
      // name.
      if (providerMappedToBaseProviders.Any() || unmappedToBaseProviders.Any() || unmappedProviders.Any())
      {
        var metaInfo = OpcUaFeedbackMeta.From(ServiceId, OpcFeedbackMessage.S7FOPC_AddressesNotUnique.ToString(), Name);
        return OpcUaFeedbackResult.From(FailedCheckState, metaInfo);
      }

      return OpcUaFeedbackResult.Ok;
    }
  }
}
