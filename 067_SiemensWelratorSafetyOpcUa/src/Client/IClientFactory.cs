/*
 * Creates the client side objects the safety OPC UA code works with. These are compile and list
 * type extensions, a consistency check per F-CPU, cover, block and communication schema
 * generators, and a compile block numbers finder. A generic getter covers any other reference
 * type.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client.Compile;
using Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// This interface is used to encapsulate the dependency to the dll Siemens.Welrator.Safety.OpcUa.Client.
    /// </summary>
    public interface IClientFactory
    {
        /// <summary>
        /// Generic over the extension type. It takes the controller id and a set of active compile
        /// ids, the same HashSet type that ISafetyCompileTracker exposes.
        /// </summary>
        T CreateCompileExtension<T>(string controllerId, HashSet<string> activeCompileIds);

        T CreateListTypeExtension<T>();

        ISafetyClientConsistencyCheck CreateConsistencyCheck(IFCpu fCpu);

        /// <summary>
        /// The two cover generators are created per consumer, while the block generator and the
        /// numbers finder are created per F-CPU. Each generator takes a flag for keeping the
        /// generated blocks editable.
        /// </summary>
        IConsumerResponseCoverGenerator CreateConsumerResponseCoverGenerator(IFOpcUaConsumer consumer, bool keepBlocksEditable);
        IConsumerRequestCoverGenerator CreateConsumerRequestCoverGenerator(IFOpcUaConsumer consumer, bool keepBlocksEditable);
        IConsumerBlockGenerator CreateBlockGenerator(IFCpu fCpu, bool keepBlockEditable);
        ICompileBlockNumbersFinder CreateCompileBlockNumbersFinder(IFCpu fCpu);
        IConsumerComSchemaGenerator CreateConsumerComGenerator(IFOpcUaConsumer consumer);
        /// <summary>
        /// Returns an instance of the requested type, which must be a class.
        /// </summary>
        T Get<T>() where T : class;
    }
}
