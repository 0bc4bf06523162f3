using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Mapping of block name to RefID for mapping at the same point in project (without any library path).
    /// No further location description is supported and will never be supported.
    /// </summary>
    [DataContract(Name = "BlockToRefIdMapping", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(BlockToRefIdMappingWithPartNameStorage))]
    public class BlockToRefIdMappingStorage : BlockMappingStorageBase
    {
        [DataMember(Name = "BlockName")]
        private readonly string m_BlockName;

        /// <summary>
        /// This field is not readonly, because RefId has a public setter.
        /// </summary>
        [DataMember(Name = "RefId")]
        private int m_RefId;

        /// <summary>
        /// Name of safety block.
        /// </summary>
        public string BlockName { get { return this.m_BlockName; } }

        /// <summary>
        /// RefId that is used withine the user program.
        /// </summary>
        public int RefId
        {
            get { return this.m_RefId; }
            set
            {
                this.m_RefId = value;
            }
        }

        /// <summary>
        /// Any int is stored as given for refid, including zero and negative values.
        /// </summary>
        internal BlockToRefIdMappingStorage(string blockname, int refid)
        {
            if (blockname == null)
            {
                throw new ArgumentNullException("blockname");
            }
            this.m_BlockName = blockname;
            this.m_RefId = refid;
        }

        /// <summary>
        /// Accepts processing by dispatching of BlockToRefIdMappingStorage.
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
