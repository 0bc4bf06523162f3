/*
 * Describes a provider schema with four UDTs (safety data, input signals, non-safety data, output
 * signals) and a library block, each paired with a Has flag. Providers lists IFOpcUaProvider
 * objects, while each IFOpcUaProvider exposes a Schema, so the relation is reachable from both
 * ends.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.DataDefinition;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  public interface IFOpcUaProviderSchema
    : ICoverSchema, ISchemaSelector, IBlockInterfaceFingerprint
  {
    IEnumerable<IFOpcUaProvider> Providers { get; }

    bool HasSafetyDataUdt { get; }

    IUdt SafetyDataUdt { get; }

    bool HasInputSignalsUdt { get; }

    IUdt InputSignalsUdt { get; }

    bool HasNonSafetyDataUdt { get; }

    IUdt NonSafetyDataUdt { get; }

    bool HasOutputSignalsUdt { get; }

    IUdt OutputSignalsUdt { get; }

    bool HasLibBlock { get; }

    IFLibraryBlock LibBlock { get; }
  }
}
