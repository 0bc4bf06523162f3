using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain periphery access
    /// </summary>
    [DataContract(Name = "PlainPeripheryAccess", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainPeripheryAccessStorage : PlainGlobalAccessWithTypeAndUsagesStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainPeripheryAccessStorage"/> class.
        /// </summary>
        /// <param name="accesstype">the access type.</param>
        /// <param name="blockusages">the list of block usages.</param>
        /// <param name="addressrange">the address range.</param>
        /// <param name="peripherytype">the periphery type.</param>
        /// <param name="usedmodule">the used module.</param>
        internal PlainPeripheryAccessStorage(AccessType accesstype, IEnumerable<PlainBlockUsageStorageBase> blockusages, PlainFailsafeAddressRangeStorageBase addressrange, PeripheryType peripherytype, PlainFModuleReferenceStorageBase usedmodule)
            : base (accesstype, blockusages)
        {
            // Address range and module are checked in this order, so when both are null only
            // "addressrange" is reported.
            if (addressrange == null)
            {
                throw new ArgumentNullException("addressrange");
            }
            if (usedmodule == null)
            {
                throw new ArgumentNullException("usedmodule");
            }

            m_AddressRange = addressrange;
            // PeripheryType is a value type and is stored without validation. Any value the enum
            // can hold is accepted, including ones that are not defined.
            m_PeripheryType = peripherytype;
            // The module reference is stored as given and is required when the record is built in
            // code, not when it is deserialized.
            m_UsedModule = usedmodule;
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
        /// Gets the periphery type.
        /// </summary>
        /// <value>The periphery type.</value>
        public PeripheryType PeripheryType
        {
            get
            {
                return m_PeripheryType;
            }
        }

        /// <summary>
        /// Gets the used module.
        /// </summary>
        /// <value>The used module.</value>
        public PlainFModuleReferenceStorageBase UsedModule
        {
            get
            {
                return m_UsedModule;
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
            // The call goes to the periphery-access Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The address range.
        /// </summary>
        [DataMember(Name="AddressRange")]
        private readonly PlainFailsafeAddressRangeStorageBase m_AddressRange;

        /// <summary>
        /// The periphery type.
        /// </summary>
        [DataMember(Name="PeripheryType")]
        private readonly PeripheryType m_PeripheryType;

        /// <summary>
        /// The used module.
        /// </summary>
        [DataMember(Name="UsedModule")]
        private readonly PlainFModuleReferenceStorageBase m_UsedModule;
    }
}
