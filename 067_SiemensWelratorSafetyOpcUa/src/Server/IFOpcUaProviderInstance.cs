/*
 * Represents a cover instance that refers back to a provider and a schema and exposes safety and
 * non-safety data UDTs, each reference paired with a Has flag. All members are read-only.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  public interface IFOpcUaProviderInstance : ICoverInstance
  {
    IFOpcUaProvider Provider { get; }

    bool HasProvider { get; }

    IFOpcUaProviderSchema Schema { get; }

    bool HasSchema { get; }

    bool HasSafetyDataUdt { get; }

    IUdt SafetyDataUdt { get; }

    bool HasNonSafetyDataUdt { get; }

    IUdt NonSafetyDataUdt { get; }
  }
}
