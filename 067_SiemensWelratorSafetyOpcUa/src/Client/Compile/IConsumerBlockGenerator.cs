using Siemens.Welrator.Safety.OpcUa.Base.Compile;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    /// <summary>
    /// Creates the block set for each consumer in the collection.
    /// </summary>
    public interface IConsumerBlockGenerator
    {
        /// <summary>
        /// Generates all consumer specific blocks and adds consumers if needed
        /// </summary>
        void GenerateBlocksForConsumers(IEnumerable<IFOpcUaConsumer> consumers, bool includeContent);
    }
}
