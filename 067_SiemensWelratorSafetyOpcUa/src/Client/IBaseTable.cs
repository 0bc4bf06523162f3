/*
 * Exposes two sequences of OPC UA consumers, one for those that passed the frame check and one for
 * those that passed the single check.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    public interface IBaseTable
    {
        IEnumerable<IFOpcUaConsumer> ConsumersThatPassedFrameCheck { get; }
        IEnumerable<IFOpcUaConsumer> ConsumersThatPassedSingleCheck { get; }
    }
}
