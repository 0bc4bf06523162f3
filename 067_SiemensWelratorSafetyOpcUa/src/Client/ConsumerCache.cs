namespace Siemens.Welrator.Safety.OpcUa.Client
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Capsules the cache efficient evaluation of consumers whose mapping includes a certain data member.
    /// Together with <see cref="MemberCache"/> structures are provided and updated dynamically 
    /// to determine if data member changes have relevance to the OpcUa mapping.
    /// </summary>
    public class ConsumerCache
    {
        /// <summary>
        /// Gets or sets the consumer cache. The key represents a consumer and the value contains mapping type(s).
        /// </summary>
        /// <value>
        /// The consumer cache.
        /// </value>
        /// <seealso cref="IFOpcUaConsumer"/>
        public Dictionary<IFOpcUaConsumer, HashSet<string>> Consumers { get; set; } = [];

        /// <summary>
        /// Creates the type set on the first use of a consumer. Adding the same mapping type again
        /// is a no-op, because the set ignores duplicates.
        /// </summary>
        public void Add(IFOpcUaConsumer consumer, string mappingType)
        {
            if (!Consumers.ContainsKey(consumer))
            {
                Consumers.Add(consumer, []);
            }
            Consumers[consumer].Add(mappingType);
        }

        public IEnumerable<IFOpcUaConsumer> GetConsumers()
        {
            return Consumers.Keys;
        }

        /// <summary>
        /// Gets the dynamic consumers, if ProviderId or BaseId consumers are in the consumer cache. <br/>
        /// This is determined at runtime and therefore needs evaluation of <see cref="Consumers"/>. <br/>
        /// And called for every triggered job!
        /// </summary>
        public IEnumerable<IFOpcUaConsumer> GetDynamicConsumers()
        {
            // A consumer counts as dynamic if any of its mapping types is BaseId or ProviderId.
            // This is evaluated lazily on every enumeration, so the result always reflects the
            // current contents of Consumers.
            return from consumer in Consumers
                   where consumer.Value.Any(t => t == "BaseId" || t == "ProviderId")
                   select consumer.Key;
        }
    }
}
