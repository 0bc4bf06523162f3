using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain block reference information
    /// </summary>
    [DataContract(Name = "PlainBlockReferenceInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainBlockReferenceInformationStorage : PlainBlockReferenceStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainBlockReferenceInformationStorage"/> class.
        /// </summary>
        /// <param name="blockname">the block name.</param>
        internal PlainBlockReferenceInformationStorage(string blockname)
        {
            // Null is rejected, but an empty block name is accepted.
            if (blockname == null)
            {
                throw new ArgumentNullException("blockname");
            }

            // The name is kept exactly as passed, with no trimming or case change, so comparisons
            // elsewhere see the original text.
            m_BlockName = blockname;
        }

        /// <summary>
        /// Gets the block name.
        /// </summary>
        /// <value>The block name.</value>
        public string BlockName
        {
            get
            {
                return m_BlockName;
            }
        }

        /// <summary>
        /// Accepts the specified dispatcher.
        /// </summary>
        /// <typeparam name="TIn">The type of the in.</typeparam>
        /// <typeparam name="TOut">The type of the out.</typeparam>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="data">The data.</param>
        /// <returns>The return value.</returns>
        public override TOut Accept<TIn, TOut>(IPlainBlockReferenceDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the block-reference Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The block name.
        /// </summary>
        [DataMember(Name="BlockName")]
        private readonly string m_BlockName;
    }
}
