using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Mapping of an interface to it's corresponding block. This again is necessary to resolve the corresponding RefId.
    /// As the interface has no RefId by itself, the RefId is used due the structure definition of safety interfaces.
    /// </summary>
    [DataContract(Name = "BlockLoopbackMapping", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class BlockLoopbackMappingStorage : BlockMappingStorageBase
    {
        [DataMember(Name = "BlockName")]
        private readonly string m_BlockName;

        /// <summary>
        /// Name of safety block.
        /// </summary>
        public string BlockName { get { return this.m_BlockName; } }

        /// <summary>
        /// Null is rejected, but an empty name is accepted.
        /// </summary>
        internal BlockLoopbackMappingStorage(string blockname)
        {
            if (blockname == null)
            {
                throw new ArgumentNullException("blockname");
            }
            this.m_BlockName = blockname;
        }

        /// <summary>
        /// Accepts processing by dispatching of BlockLoopbackMappingStorage.
        /// </summary>
        /// <typeparam name="TIn">Dispatcher input type.</typeparam>
        /// <typeparam name="TOut">Dispatcher output type.</typeparam>
        /// <param name="dispatcher">Dispatcher.</param>
        /// <param name="data">Input data.</param>
        /// <returns>Processing result.</returns>
        public override TOut Accept<TIn, TOut>(IBlockMappingDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            return dispatcher.Visit(this, data);
        }
    }
}
