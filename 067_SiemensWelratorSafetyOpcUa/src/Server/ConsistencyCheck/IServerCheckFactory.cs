using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
  /// <summary>
  /// Generator for server consistency checks.
  /// </summary>
  internal interface IServerCheckFactory
  {
    /// <summary>
    /// Creates one instance of every cross-provider check.
    /// These checks are performed when providers are added to the frame work folder.
    /// </summary>
    /// <param name="fCpu"></param>
    /// <returns></returns>
    IEnumerable<IFOpcCheck> CreateFrameChecks(IFCpu fCpu);

    /// <summary>
    /// Create one array of checks performed at the single provider level.
    /// Contains transient and physical provider checks.
    /// </summary>
    /// <param name="fCpu"></param>
    /// <returns></returns>
    IEnumerable<IFOpcCheck> CreateSingleProviderChecks(IFCpu fCpu, IProviderData providerData, IMappingDataMemberCache mappingDataMemberCache);

    /// <remarks>
    /// Checks that are transient because they operate on data not part of fCpu nor providerData.
    /// </remarks>
    IEnumerable<IFOpcCheck> CreateImportOnlyChecks(IFCpu fCpu, IProviderData providerData, IMappingDataMemberCache dataMemberCache);
  }
}
