/*
 * Supplies the cover identifier determination for OPC UA provider covers with a fixed, static
 * table of instance identifiers, handed over through the GetInstanceIdentifiers override.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaCoverIdentifierDetermination : BaseOpcUaCoverIdentifierDetermination<IOpcUaProviderCoverBlockInfoAccessor>
  {
    protected override IDictionary<ParameterType, uint> GetInstanceIdentifiers() => OpcUaCoverIdentifierDetermination.s_InstanceIdentifiers;
    
    /// <summary>
    /// Static and shared by every instance; it has a single entry, so only ParameterType.Index has
    /// an instance identifier in this table.
    /// </summary>
    private static readonly IDictionary<ParameterType, uint> s_InstanceIdentifiers = (IDictionary<ParameterType, uint>) new Dictionary<ParameterType, uint>()
    {
      {
        ParameterType.Index,
        87U
      }
    };
  }
}
