using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.ConsistencyCheckExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
  public interface ISafetyServerConsistencyCheck : IOpcUaServerConsistencyCheckExtension
  {
    /// <summary>
    /// Runs before the other checks, and its result tells whether checking should go on.
    /// </summary>
    bool RunPreCheck(IMessagePathFactory compileFeedback, IFCpu fCpu);

    /// <summary>
    /// Checks if the combination of provider is valid for register in the frame work folder.
    /// These checks are located on the F-frame level and are cross-provider checks.
    /// </summary>
    /// <param name="providerDatas">Input of physical providers.</param>
    /// <param name="validProviderDatas">Output of valid provider after combination checks.</param>
    /// <returns></returns>
    OpcUaFeedbackResult RunFrameCheck(IEnumerable<IProviderData> providerDatas, out IEnumerable<IProviderData> validProviderDatas);

    /// <summary>
    /// Checks one provider that is already stored in the project, as opposed to the transient
    /// checks below.
    /// </summary>
    bool RunSingleProviderCheck(IFCpu fCpu, IProviderData providerData);

    /// <summary>
    /// Checks if the provider passed in as given by the code partner is valid and can be registered in
    /// the frame work folder.
    /// These checks are transient and not stored inside the project. They are only performed when the
    /// code partner requisitions a register of a new provider.
    /// </summary>
    /// <param name="fCpu"></param>
    /// <param name="providerData">Single provider information.</param>
    /// <returns></returns>
    OpcUaFeedbackResult RunTransientSingleChecks(IFCpu fCpu, IProviderData providerData);

    /// <summary>
    /// Checks the provider object against the F-CPU it belongs to.
    /// </summary>
    OpcUaFeedbackResult RunSingleCoreChecks(IFCpu fCpu, IFOpcUaProvider provider);
  }
}
