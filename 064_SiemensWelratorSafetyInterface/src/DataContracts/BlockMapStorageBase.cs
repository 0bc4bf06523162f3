using System.Runtime.Serialization;
using System.Xml;
using Siemens.Welrator.Safety.Interface.Extensions;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// This class describes the map of all blocks that use a debug relevant safety
    /// interface that is able to store the data in a plain-data compatible format and
    /// also holds a reference what kind of block represents the given ID within the reference store.
    /// </summary>
    [DataContract(Name = "BlockMap", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(BlockMapListStorage))]
    public abstract class BlockMapStorageBase
    {
        // This is the dispatching method that can be extended in future to more specific types.
        // It is necessary to keep this class abstract, so that the definition itself would not be deserializable!
        public abstract TOut Accept<TIn, TOut>(IBlockMapDispatcher<TIn, TOut> dispatcher, TIn data);

        // For static serialization we use this static member serializer, that we can easily reuse.
        private static readonly DataContractSerializer s_BlockMapSerializer = new DataContractSerializer(typeof(BlockMapStorageBase));
        /// <summary>
        /// Deserializes the block maps from the given XML reader.
        /// </summary>
        public static BlockMapStorageBase Deserialize(XmlReader reader)
        {
            // The KnownType attribute lets the serializer accept BlockMapListStorage. The result
            // is the derived type, returned through the base.
            return (BlockMapStorageBase)s_BlockMapSerializer.ReadObject(reader);
        }

        /// <summary>
        /// Serializes the given block-map collection to the given XML structure.
        /// </summary>
        /// <param name="writer">XML writer.</param>
        /// <param name="obj">Class to serialize.</param>
        public static void Serialize(XmlWriter writer, BlockMapStorageBase obj)
        {
            // One static serializer is shared by all calls, for both reading and writing.
            s_BlockMapSerializer.WriteObject(writer, obj);
        }

        // Protected constructor, since we do not support the user to derive from this class!
        protected BlockMapStorageBase()
        {
        }
    }
}
