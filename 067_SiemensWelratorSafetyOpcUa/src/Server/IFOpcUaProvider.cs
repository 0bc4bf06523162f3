/*
 * Models one provider tied to an IFCpu. It is an IFObject, carries IProviderData and acts as a
 * schema selector. It holds four settable UDTs, plus get-only links to a provider schema, a
 * diagnostic schema and an instance, each guarded by a Has flag.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
  public interface IFOpcUaProvider : IFObject, IProviderData, ISchemaSelector
  {
    /// <summary>
    /// The provider is itself IProviderData, so this lets its data be set from another
    /// IProviderData object.
    /// </summary>
    void InitProvider(IProviderData data);

    IEnumerable<ICoreObject> GetAllSafetyRelatedCoreObjects();

    void SetGenerateBaseId(IBaseIdCalculator baseIdCalculator);

    IFCpu FCpu { get; }

    bool HasSafetyDataUdt { get; }

    IUdt SafetyDataUdt { get; set; }

    bool HasInputSignalsUdt { get; }

    IUdt InputSignalsUdt { get; set; }

    bool HasNonSafetyDataUdt { get; }

    IUdt NonSafetyDataUdt { get; set; }

    bool HasOutputSignalsUdt { get; }

    /// <summary>
    /// The property is named OutputSignalsDataUdt, while the matching schema property is
    /// OutputSignalsUdt.
    /// </summary>
    IUdt OutputSignalsDataUdt { get; set; }

    bool HasSchema { get; }

    /// <summary>
    /// Schema, DiagnosticSchema and Instance are get-only here. IServerModel declares the SetLink
    /// and RemoveLink methods for these relations.
    /// </summary>
    IFOpcUaProviderSchema Schema { get; }

    bool HasDiagnosticSchema { get; }

    IFOpcUaDiagnosticProviderSchema DiagnosticSchema { get; }

    bool HasInstance { get; }

    IFOpcUaProviderInstance Instance { get; }
    /// <summary>
    /// There is no matching getter for this flag. Its link is removed through
    /// IServerModel.RemoveLinkProviderToServerInterface.
    /// </summary>
    bool HasServerInterface { get; }
  }
}
