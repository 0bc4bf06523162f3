/*
 * Transient check that fails for a provider when its read-safety-data method status is Ok but its
 * safety data is not directly derived from the safety data structure. With any other method status
 * it passes. Run reads Input.ProviderData, while Name uses the base data, falling back to
 * "Unknown".
 */
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using OpcUa.Itf.Interfaces.Services;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.PublicDomainObjects;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
  internal class SafetyDataDerivedFromStructure : FOpcCheck
  {
    public SafetyDataDerivedFromStructure(ICheckInput input) : base(input) { }

    private IProviderData ProviderData => Input.BaseData as IProviderData;
    public override string Name => ProviderData?.BrowseName ?? "Unknown";
    public override bool IsTransient => true;
    public override OpcUaFeedbackResult Run()
    {
      if (Input.ProviderData.Status.ReadSafetyDataMethodStatus == OpcUaNodeAccessStatus.Ok &&
          !Input.ProviderData.IsSafetyDataDirectlyDerivedFromSafetyDataStructure)
      {
        var metaInfo = OpcUaFeedbackMeta.From(
          ServiceId,
          OpcFeedbackMessage.S7FOPC_SafetyDataIsNotDirectlyDerivedFromSafetyStructure.ToString(),
          Name);
        return OpcUaFeedbackResult.From(FailedCheckState, metaInfo);
      }

      return OpcUaFeedbackResult.Ok;
    }
  }
}
