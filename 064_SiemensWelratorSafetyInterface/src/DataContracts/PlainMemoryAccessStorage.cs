using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain memory access
    /// </summary>
    [DataContract(Name = "PlainMemoryAccess", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainMemoryAccessStorage : PlainGlobalAccessWithTypeAndUsagesStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainMemoryAccessStorage"/> class.
        /// </summary>
        /// <param name="accesstype">the access type.</param>
        /// <param name="blockusages">the list of block usages.</param>
        /// <param name="addressrange">the address range.</param>
        internal PlainMemoryAccessStorage(AccessType accesstype, IEnumerable<PlainBlockUsageStorageBase> blockusages, PlainFailsafeAddressRangeStorageBase addressrange)
            : base (accesstype, blockusages)
        {
            // A memory access always carries an address range when it is built in code. The base
            // class has already checked the usages.
            if (addressrange == null)
            {
                throw new ArgumentNullException("addressrange");
            }

            // The range object is shared, not cloned. The same instance may also be referenced by
            // other records.
            m_AddressRange = addressrange;
        }

        /// <summary>
        /// Gets the address range.
        /// </summary>
        /// <value>The address range.</value>
        public PlainFailsafeAddressRangeStorageBase AddressRange
        {
            get
            {
                return m_AddressRange;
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
            // The call goes to the memory-access Visit overload of the global access dispatcher.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The address range.
        /// </summary>
        [DataMember(Name="AddressRange")]
        private readonly PlainFailsafeAddressRangeStorageBase m_AddressRange;
    }
}
