using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Mapping of block name to RefID for mapping at a different point in project (with library path).
    /// No further location description is supported and will never be supported.
    /// </summary>
    [DataContract(Name = "BlockToRefIdMappingWithPartName", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class BlockToRefIdMappingWithPartNameStorage : BlockToRefIdMappingStorage
    {
        [DataMember(Name = "PartName")]
        private readonly string m_PartName;

        /// <summary>
        /// Part name, the type of safety block.
        /// </summary>
        public string PartName { get { return this.m_PartName; } }

        internal BlockToRefIdMappingWithPartNameStorage(string blockname, int refid, string partname)
            : base(blockname, refid)
        {
            // The factory passes only non-empty part names here. The constructor itself also
            // accepts an empty string.
            if (partname == null)
            {
                throw new ArgumentNullException("partname");
            }
            this.m_PartName = partname;
        }

        /// <summary>
        /// Accepts processing by dispatching of BlockToRefIdMappingWithPartNameStorage.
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
