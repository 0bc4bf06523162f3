using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain block access
    /// </summary>
    [DataContract(Name = "PlainBlockAccess", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainBlockAccessStorage : PlainGlobalAccessWithTypeAndUsagesStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainBlockAccessStorage"/> class.
        /// </summary>
        /// <param name="accesstype">the access type.</param>
        /// <param name="blockusages">the list of block usages.</param>
        /// <param name="datamember">the data member.</param>
        internal PlainBlockAccessStorage(AccessType accesstype, IEnumerable<PlainBlockUsageStorageBase> blockusages, DataMemberReferenceStorageBase datamember)
            : base (accesstype, blockusages)
        {
            // The base constructor has already validated and copied the block usages, so a null
            // data member is reported only after that work.
            if (datamember == null)
            {
                throw new ArgumentNullException("datamember");
            }

            // The reference is stored as given, not copied. Changes made to it later through
            // another holder show up here.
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
        public override TOut Accept<TIn, TOut>(IPlainGlobalAccessDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the block-access Visit overload, so a dispatcher can tell block,
            // memory and periphery accesses apart without type tests.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The data member.
        /// </summary>
        [DataMember(Name="DataMember")]
        private readonly DataMemberReferenceStorageBase m_DataMember;
    }
}
