using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// Capsules the cache efficient evaluation of data member relevance for safety-over-OpcUa.
    /// Together with <see cref="ConsumerCache"/> structures are provided and updated dynamically 
    /// to determine if data member changes have relevance to the OpcUa mapping.
    /// </summary>
    public class MemberCache
    {
        /// <summary>
        /// Builds the member-to-consumer index once from the mappings configured on the CPU. A null
        /// CPU, or one without consumers, leaves the cache empty.
        /// </summary>
        public MemberCache(IFCpu? fCpu)
        {
            // LINQ (IFData.Children) is not used in order to optimize runtime performance and ContainsKey

            foreach (var consumer in fCpu?.FOpcUaConsumers() ?? [])
            {
                foreach ((string mappingType, string mappingString) in GetMappingStrings(consumer))
                {
                    // The null-forgiving operator holds because the loop only runs when fCpu is
                    // not null. Mapping strings that name no member of the failsafe program are
                    // skipped silently.
                    if (fCpu!.FailsafeProgram.TryFindDataMember(mappingString, out IFDataMember? dataMember))
                    {
                        AddSingleMapping(dataMember, consumer, mappingType);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the <see cref="Cache"/>.
        /// </summary>
        public void Clear()
        {
            // The null-conditional is needed because the public setter can assign null to Cache.
            Cache?.Clear();
        }


        public bool IsDynamic1
        {
            get; set;
        }


        public Dictionary<IFDataMember, ConsumerCache> Cache { get; set; } = [];

        /// <summary>
        /// Tries to get the corresponding consumer cache for the given IFDataMember.
        /// </summary>
        /// <param name="dataMember">The IFDataMember to retrieve the consumer cache for.</param>
        /// <param name="consumerCache">When this method returns, contains the consumer cache associated with the specified IFDataMember; otherwise, null.</param>
        /// <returns>True if the consumer cache was found for the specified IFDataMember; otherwise, false.</returns>
        public bool TryGetConsumerCache(IFDataMember dataMember, out ConsumerCache? consumerCache)
        {
            return Cache.TryGetValue(dataMember, out consumerCache);
        }


        /// <summary>
        /// Gets all mapping strings that are not null or empty from the given <paramref name="consumer"/> 
        /// including its string representation.
        /// </summary>
        /// <param name="consumer">The consumer.</param>
        /// <returns>
        /// An enumerable sequence of tuple with mapping type and mapping strings.
        /// </returns>
        private IEnumerable<(string mappingType, string mappingString)> GetMappingStrings(IFOpcUaConsumer consumer)
        {
            // The order here sets the order in which one consumer's mapping types are added. Null
            // and empty mappings are left out, so a consumer with no mapping adds nothing.
            if (!string.IsNullOrEmpty(consumer.SafetyDataMapping))
            {
                yield return ("SafetyData", consumer.SafetyDataMapping);
            }
            if (!string.IsNullOrEmpty(consumer.NonSafetyMapping))
            {
                yield return ("NonSafetyData", consumer.NonSafetyMapping);
            }
            if (!string.IsNullOrEmpty(consumer.ProviderIdMapping))
            {
                yield return ("ProviderId", consumer.ProviderIdMapping);
            }
            if (!string.IsNullOrEmpty(consumer.BaseIdMapping))
            {
                yield return ("BaseId", consumer.BaseIdMapping);
            }
            if (!string.IsNullOrEmpty(consumer.EnableMapping))
            {
                yield return ("Enable", consumer.EnableMapping);
            }
        }

        /// <summary>
        /// A member mapped more than once, by several consumers or by several mapping types, ends
        /// up with one ConsumerCache entry that collects all of them. Repeated calls with the same
        /// consumer and type change nothing, because the types are kept in a set.
        /// </summary>
        private void AddSingleMapping(IFDataMember dataMember, IFOpcUaConsumer consumer, string mappingType)
        {
            // The entry has to exist before the indexer below reads it, or the indexer throws
            // KeyNotFoundException.
            if (!Cache.ContainsKey(dataMember))
            {
                // Create cache for this data member
                Cache.Add(dataMember, new ConsumerCache());
            }

            // Add the consumer to the data member cache
            Cache[dataMember].Add(consumer, mappingType);

            // Recursively add the member to the cache of all children of the member (member references are not possible in BRIVOBEX data types)
            foreach (var child in dataMember.Children)
            {
                // Each child inherits the parent's consumer and mapping type, so a change to a
                // nested member also counts as relevant. The recursion ends at members without
                // children.
                AddSingleMapping(child, consumer, mappingType);
            }
        }
    }
}
