/*
 * Exposes one graph VirtualAddress through IVirtualAddress by forwarding each property to the
 * wrapped object on every read, without caching. RSENodeBase.VirtualCollection creates these
 * wrappers, and ToString supplies the per-item text that GetVirtualCollectionLine joins into its
 * bracketed list.
 */
using System;
using Siemens.Welrator.SystemDiagnosis.GraphDescription;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Container for the entry point class VirtualAddress
    /// </summary>
    internal class RSEVirtualAddress : IVirtualAddress
    {

        #region PrivateMembers
        private VirtualAddress m_VirtualAddress;

        #endregion

        #region PublicMethods
        /// <summary>
        /// creates wrapper object for VirtualAddress
        /// </summary>
        ///<param name="virtualAddress">VirtualAddress = core data </param>
        public RSEVirtualAddress(VirtualAddress virtualAddress)
        {
            // Callers must pass a non-null address, because every property and ToString
            // dereference it without checking.
            m_VirtualAddress = virtualAddress;
        }
        #endregion



        #region Public Properties

        /// <summary>
        /// Gets the address of the virtual address
        /// </summary>
        public UInt64 Address
        {
            get
            {
                return m_VirtualAddress.Address;
            }
        }
        public UInt64 AddressInfo
        {
            get
            {
                return m_VirtualAddress.AddressInfo;
            }
        }
        public UInt32 DnnId
        {
            get
            {
                return m_VirtualAddress.DnnId;
            }
        }
        public RSEPhysicalAddressNodeType NodeType
        {
            get
            {
                return m_VirtualAddress.NodeType;
            }
        }

        public override string ToString()
        {
            // Writes four comma-separated numbers, with NodeType cast to its byte value. Address
            // 16, info 0, DnnId 5 and node type 2 give "16,0,5,2". Joined lists therefore also use
            // commas between items.
            return Address.ToString() + "," + AddressInfo.ToString() + "," + DnnId.ToString() + "," + ((Byte)NodeType).ToString();
        }

        #endregion

    }
}
