using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Default implementation of block map storage. Represents the
    /// discard policy of the map to distinct between different blocks.
    ///
    /// In this case it represents a list of block to id mappings.
    /// </summary>
    [DataContract(Name = "BlockMapList", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class BlockMapListStorage : BlockMapStorageBase
    {
        /// <summary>
        /// The mappings are kept in the order they were given, and duplicates are not removed.
        /// </summary>
        [DataMember(Name = "Mapping")]
        private readonly List<BlockMappingStorageBase> m_Mapping;

        /// <summary>
        /// All block mappings within the block map.
        /// </summary>
        public IEnumerable<BlockMappingStorageBase> Mapping { get { return this.m_Mapping.AsReadOnly(); } }

        /// <summary>
        /// Creates a new block map from the given mapping(s).
        /// </summary>
        /// <param name="mapping">Mapping data.</param>
        internal BlockMapListStorage(IEnumerable<BlockMappingStorageBase> mapping)
        {
            if (mapping == null)
            {
                throw new ArgumentNullException("mapping");
            }
            // The mappings are copied, so the stored list does not follow later changes to the
            // source.
            this.m_Mapping = Enumerable.ToList(mapping);
        }

        /// <summary>
        /// Accepts dispatching by specific block map dispatchers.
        /// </summary>
        /// <typeparam name="TIn">Input processing orm.</typeparam>
        /// <typeparam name="TOut">Output processing form.</typeparam>
        /// <param name="dispatcher">Current dispatcher.</param>
        /// <param name="data">Input processing data.</param>
        /// <returns>Output processing data.</returns>
        public override TOut Accept<TIn, TOut>(IBlockMapDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            return dispatcher.Visit(this, data);
        }
    }
}
