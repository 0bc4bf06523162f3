using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;
using FOM = Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
  /// <summary>
  /// Configuration of a simple feature set.
  /// </summary>
  internal class FCpuFeatureSet
  {
    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="fCpu">Object instance of fail-safe control unit</param>
    public FCpuFeatureSet(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      // CpuContext is set before the features are collected. Both steps run once, in the
      // constructor, and the private setters keep them fixed afterwards.
      DetermineCpuContext(fCpu);
      AddFeatures(fCpu);
    }


    /// <summary>
    /// CPU context indicating containing CPU scope
    /// </summary>
    public string CpuContext
    {
      get;
      private set;
    }

    /// <summary>
    /// List of supported feature identifiers.
    /// <seealso cref="FCpuFeatureSetIds"/>
    /// </summary>
    public List<string> SupportedFeatures
    {
      get;
      private set;
    }

    private void DetermineCpuContext(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      if (fCpu.TypeInformation.IsClassic)
      {
        CpuContext = FCpuFeatureSetIds.ContextClassic;
      }
      else
      {
        // Any non-classic type other than Plus1500 and Plus1200G2 falls to the default and is
        // reported as ContextPlus1200.
        switch (fCpu.TypeInformation.PlcType)
        {
          case PlcScope.S71500:
            CpuContext = FCpuFeatureSetIds.ContextPlus1500;
            break;
          case PlcScope.S71200G2:
            CpuContext = FCpuFeatureSetIds.ContextPlus1200G2;
            break;
          default:
            CpuContext = FCpuFeatureSetIds.ContextPlus1200;
            break;
        }
      }
    }

    private void AddFeatures(Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
    {
      // This starts a new list on every construction. It stays empty for a CPU that matches none
      // of the checks below, for example a classic non-H, non-virtual CPU.
      SupportedFeatures = new List<string>();

      // check 1500H
      if (fCpu.TypeInformation.Is1500HSystem)
      {
        // Features are appended in a fixed order: H-CPU, Factor 1 work memory, full download,
        // partial download, virtual PLC. Each one appears at most once.
        SupportedFeatures.Add(FCpuFeatureSetIds.FeatureHCpu);
      }

      // test F-Device improvements
      bool hasFDevImprovements =
        fCpu.TypeInformation.PlcType.HasFlag(PlcScope.S71200G2) || // default for 1200G2
        FDownloadInRunAbilityDetector.HasFactor1WorkMemory(fCpu);

      // check F-Device Factor 1 (Work memory)
      if (hasFDevImprovements)
      {
        // A Plus1200G2 CPU gets this feature from its type flag alone. The order-number lists are
        // consulted only when that flag is absent.
        SupportedFeatures.Add(FCpuFeatureSetIds.FeatureFactor1WorkMemory);
      }
      
      // check consistent F-Download in RUN
      if (fCpu.TypeInformation.PlcType.HasFlag(PlcScope.S71200G2) ||
        FDownloadInRunAbilityDetector.HasConsistentFDownloadRun_Full(fCpu))
      {
        // A Plus1200G2 CPU is always marked as fully supporting consistent download in RUN,
        // whatever the exception lists say.
        SupportedFeatures.Add(FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Full);
      }

      // check limited consistent F-Download in RUN
      if (FDownloadInRunAbilityDetector.HasConsistentFDownloadRun_Partial(fCpu))
      {
        // For CPUs other than 1200G2, this and the full feature exclude each other, because the
        // full check rejects every order number in the limited lists.
        SupportedFeatures.Add(FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial);
      }

      // virtual PLC
      if (fCpu.TypeInformation.IsVPlc)
      {
        SupportedFeatures.Add(FCpuFeatureSetIds.FeatureVirtualPLC);
      }
    }
  }
}
