/*
 * Describes a diagnostic schema that lists its providers and exposes safety and non-safety data
 * UDTs, each paired with a Has flag. Unlike IFOpcUaProviderSchema, it has no input or output
 * signal UDTs and no library block.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.DataDefinition;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  public interface IFOpcUaDiagnosticProviderSchema : ICoverSchema, ISchemaSelector, IBlockInterfaceFingerprint
  {
    IEnumerable<IFOpcUaProvider> Providers { get; }

    IUdt SafetyDataUdt { get; }

    IUdt NonSafetyDataUdt { get; }

    bool HasSafetyDataUdt { get; }

    bool HasNonSafetyDataUdt { get; }
  }
}
