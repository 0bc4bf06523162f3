/*
 * Points from a response cover instance to at most one consumer and at most one response schema.
 * HasConsumer and HasSchema report whether each reference is present.
 */
using Siemens.Automation.ObjectFrame.ObjectNet;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    public interface IFOpcConsumerResponseInstance : ICoverInstance, ISchemaSelector
    {
        IFOpcUaConsumer Consumer { get; }
        bool HasConsumer { get; }

        IFOpcConsumerResponseSchema Schema { get; }
        bool HasSchema { get; }
    }
}
