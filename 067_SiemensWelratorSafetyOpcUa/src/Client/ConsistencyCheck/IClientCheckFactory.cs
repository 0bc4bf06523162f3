/*
 * Produces the consistency checks for the client side at two levels: frame checks that span one
 * failsafe CPU, and single checks for one consumer that also receive a mapping data member cache.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    /// <summary>
    /// Interface to create Single- and Framechecks.
    /// </summary>
    interface IClientCheckFactory
    {
        IEnumerable<IFOpcCheck> CreateFrameChecks(IFCpu fCpu);
        IEnumerable<IFOpcCheck> CreateSingleConsumerChecks(IFOpcUaConsumer consumer, IMappingDataMemberCache mappingDataMemberCache);
    }
}
