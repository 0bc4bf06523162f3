/*
 * Check for provider-related input whose provider data has no safety data mapping. Its failed
 * state is Error, and its message names the provider by browse name, or "Unknown" when the base
 * data is not provider data.
 */
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
  internal class SafetyDataIsMapped : FOpcCheck
  {
    public SafetyDataIsMapped(ICheckInput input) : base(input)
    { }
    private IProviderData ProviderData => Input.BaseData as IProviderData;
    public override string Name => ProviderData?.BrowseName ?? "Unknown";
    protected override OpcFeedbackMessage FeedbackMessage => OpcFeedbackMessage.S7FOPC_SafetyDataHasNoMapping;
    protected override List<string> MessageParameters => new List<string> { Name };
    public override OpcUaCheckState FailedCheckState => OpcUaCheckState.Error;

    /// <summary>
    /// Short-circuiting keeps ObjectMapping from being read when ProviderData is null, and
    /// HasSafetyData from being read when the mapping is null.
    /// </summary>
    protected override bool TriggerCondition()
    {
      // The check will be performed, if the Provider data exists and its safety data are not mapped
      if (((CheckInput)Input).IsProviderRelated && Input.ProviderData != null && (Input.ProviderData.ObjectMapping == null || !Input.ProviderData.ObjectMapping.HasSafetyData))
        return true;
      return false;
    }
  }
}
