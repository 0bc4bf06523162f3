/*
 * Derives, from one consumer, the names of its response and request cover schemas, the names of
 * their instances, and the name of its communication block.
 */
using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using Siemens.Welrator.Safety.Common;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    public interface IConsumerNameGenerator
    {
        string GetConsumerResponseCoverSchemaName(IFOpcUaConsumer consumer);
        string GetConsumerRequestCoverSchemaName(IFOpcUaConsumer consumer);
        string GetConsumerResponseInstanceName(IFOpcUaConsumer consumer);
        string GetConsumerRequestInstanceName(IFOpcUaConsumer consumer);

        string GetComBlockName(IFOpcUaConsumer consumer);
    }
}
