/*
 * Answers safety questions about a controller target by forwarding them to services that are
 * resolved through the DLC framework. On attach it registers the block range service and the
 * classifier factory. Classification calls then go to the CPU classifier that the factory returns,
 * and block range requests go to the block range service. Both properties resolve their service on
 * every access, so the client caches nothing itself.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Classifier;
using System;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
  internal class FailsafeSafetyClient : AbstractDlc, ISafetyClient, ISafetyCpuClassifier, ISafetyCpuBlockRange, ISafetyLocationNavigatorClient
  {
    private FailsafeSafetyClient()
    {
    }

    public bool IsFModeNeeded(ICoreObject controllerTarget)
    {
      return this.SafetyCpuClassifier.IsFModeNeeded(controllerTarget);
    }

    public bool IsInDomain(ICoreObject controllerTarget)
    {
      return this.SafetyCpuClassifier.IsInDomain(controllerTarget);
    }

    public bool ShouldCreateInitialRtg(ICoreObject controllerTarget)
    {
      return this.SafetyCpuClassifier.ShouldCreateInitialRtg(controllerTarget);
    }

    public bool IsOpennessDownloadAllowed(ICoreObject controllerTarget)
    {
      return this.SafetyCpuClassifier.IsOpennessDownloadAllowed(controllerTarget);
    }

    /// <summary>
    /// Block ranges exist only for targets that need F mode. For any other target this throws
    /// InvalidOperationException before the range service is asked.
    /// </summary>
    public BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type)
    {
      if (!this.IsFModeNeeded(controllerTarget))
        throw new InvalidOperationException("We cannot get block ranges for a controller target which has no f mode needed!");
      return this.SafetyCpuBlockRange.GetBlockRange(controllerTarget, type);
    }

    public ILocationNavigator GetLocationNavigatorForModule(
      ICoreObject controllerTarget,
      ICoreObject module,
      string feedbackMessageId)
    {
      // Returns null for every target, module and message id.
      return (ILocationNavigator) null;
    }

    /// <summary>
    /// Both properties below resolve these registered services, so this registration has to happen
    /// before any forwarding method is called.
    /// </summary>
    protected override void OnPostAttach()
    {
      this.Register<ISafetyCpuBlockRange>(Dlcs.DefaultBlockRangesService);
      this.Register<IFailsafeClassifierFactory>(Dlcs.FailsafeClassifierService);
    }

    private ISafetyCpuClassifier SafetyCpuClassifier
    {
      get
      {
        return this.Resolve<IFailsafeClassifierFactory>().GetSafetyCpuClassifier();
      }
    }

    private ISafetyCpuBlockRange SafetyCpuBlockRange
    {
      get => this.Resolve<ISafetyCpuBlockRange>();
    }
  }
}
