using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain multi instance information
    /// </summary>
    [DataContract(Name = "PlainMultiInstanceInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainMultiInstanceInformationStorage : PlainMultiInstanceStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainMultiInstanceInformationStorage"/> class.
        /// </summary>
        /// <param name="datamember">the data member.</param>
        internal PlainMultiInstanceInformationStorage(DataMemberReferenceStorageBase datamember)
        {
            // The data member reference is required when the record is built in code. Deserialized
            // instances skip this check.
            if (datamember == null)
            {
                throw new ArgumentNullException("datamember");
            }
            // The reference is shared, not copied.
            m_DataMember = datamember;
        }

        /// <summary>
        /// Gets the data member.
        /// </summary>
        /// <value>The data member.</value>
        public DataMemberReferenceStorageBase DataMember
        {
            get
            {
                return m_DataMember;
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
        public override TOut Accept<TIn, TOut>(IPlainMultiInstanceDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the multi-instance Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The data member.
        /// </summary>
        [DataMember(Name="DataMember")]
        private readonly DataMemberReferenceStorageBase m_DataMember;
    }
}
