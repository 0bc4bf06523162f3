using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain failsafe address information
    /// </summary>
    [DataContract(Name = "PlainFailsafeAddressInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainFailsafeAddressInformationStorage : PlainFailsafeAddressStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainFailsafeAddressInformationStorage"/> class.
        /// </summary>
        /// <param name="bitaddress">the bit address.</param>
        /// <param name="byteaddress">the byte address.</param>
        /// <param name="range">the range.</param>
        internal PlainFailsafeAddressInformationStorage(uint bitaddress, uint byteaddress, OperandRange range)
        {
            // Byte and bit addresses are stored independently, with no range check. For example,
            // byte 4 with bit 3 is kept as exactly those two numbers, and no combined bit offset
            // is computed.
            m_BitAddress = bitaddress;
            m_ByteAddress = byteaddress;
            // OperandRange is stored as passed, with no check against the two addresses.
            m_Range = range;
        }

        /// <summary>
        /// Gets the bit address.
        /// </summary>
        /// <value>The bit address.</value>
        public uint BitAddress
        {
            get
            {
                return m_BitAddress;
            }
        }

        /// <summary>
        /// Gets the byte address.
        /// </summary>
        /// <value>The byte address.</value>
        public uint ByteAddress
        {
            get
            {
                return m_ByteAddress;
            }
        }

        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <value>The range.</value>
        public OperandRange Range
        {
            get
            {
                return m_Range;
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
        public override TOut Accept<TIn, TOut>(IPlainFailsafeAddressDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the failsafe address Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The bit address.
        /// </summary>
        [DataMember(Name="BitAddress")]
        private readonly uint m_BitAddress;

        /// <summary>
        /// The byte address.
        /// </summary>
        [DataMember(Name="ByteAddress")]
        private readonly uint m_ByteAddress;

        /// <summary>
        /// The range.
        /// </summary>
        [DataMember(Name="Range")]
        private readonly OperandRange m_Range;
    }
}
