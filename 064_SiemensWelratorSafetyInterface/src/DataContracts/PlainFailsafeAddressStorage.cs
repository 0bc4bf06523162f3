using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain failsafe address
    /// </summary>
    [DataContract(Name = "PlainFailsafeAddress", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainFailsafeAddressStorage : PlainFailsafeAddressRangeStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainFailsafeAddressStorage"/> class.
        /// </summary>
        /// <param name="startadress">the start adress.</param>
        /// <param name="endaddress">the end address.</param>
        internal PlainFailsafeAddressStorage(PlainFailsafeAddressStorageBase startadress, PlainFailsafeAddressStorageBase endaddress)
        {
            // Both ends are required. Nothing here checks that the start comes before the end, or
            // that both use the same range.
            if (startadress == null)
            {
                throw new ArgumentNullException("startadress");
            }
            if (endaddress == null)
            {
                throw new ArgumentNullException("endaddress");
            }

            // The serialized member keeps the spelling "StartAdress". Renaming the DataMember name
            // would break reading data that was already written.
            m_StartAdress = startadress;
            m_EndAddress = endaddress;
        }

        /// <summary>
        /// Gets the start adress.
        /// </summary>
        /// <value>The start adress.</value>
        public PlainFailsafeAddressStorageBase StartAdress
        {
            get
            {
                return m_StartAdress;
            }
        }

        /// <summary>
        /// Gets the end address.
        /// </summary>
        /// <value>The end address.</value>
        public PlainFailsafeAddressStorageBase EndAddress
        {
            get
            {
                return m_EndAddress;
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
        public override TOut Accept<TIn, TOut>(IPlainFailsafeAddressRangeDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the address-range Visit overload, which receives both ends through
            // the properties.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The start adress.
        /// </summary>
        [DataMember(Name="StartAdress")]
        private readonly PlainFailsafeAddressStorageBase m_StartAdress;

        /// <summary>
        /// The end address.
        /// </summary>
        [DataMember(Name="EndAddress")]
        private readonly PlainFailsafeAddressStorageBase m_EndAddress;
    }
}
