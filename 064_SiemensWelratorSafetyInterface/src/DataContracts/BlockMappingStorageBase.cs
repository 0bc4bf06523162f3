using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Describes a mapping of a block to a RefId.
    /// </summary>
    [DataContract(Name = "BlockMapping", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(BlockLoopbackMappingStorage))]
    [KnownType(typeof(BlockToRefIdMappingStorage))]
    [KnownType(typeof(BlockToRefIdMappingWithPartNameStorage))]
    public abstract class BlockMappingStorageBase
    {
        /// <summary>
        /// Accepts processing by dispatching of BlockMappingStorage.
        /// </summary>
        /// <typeparam name="TIn">Dispatcher input type.</typeparam>
        /// <typeparam name="TOut">Dispatcher output type.</typeparam>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Processing result.</returns>
        public abstract TOut Accept<TIn, TOut>(IBlockMappingDispatcher<TIn, TOut> dispatcher, TIn data);
    }
}
