/*
 * One request schema can serve several consumers. Its safety data UDT, non-safety data UDT and
 * library block are each optional, and each has a Has flag that tells whether that part is
 * present.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.ObjectNet;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    public interface IFOpcConsumerRequestSchema : ICoverSchema, ISchemaSelector
    {
        IEnumerable<IFOpcUaConsumer> Consumers { get; }

        bool HasSafetyDataUdt { get; }
        IUdt SafetyDataUdt { get; }

        bool HasNonSafetyDataUdt { get; }
        IUdt NonSafetyDataUdt { get; }

        bool HasLibBlock { get; }
        IFLibraryBlock LibBlock { get; }
    }
}
