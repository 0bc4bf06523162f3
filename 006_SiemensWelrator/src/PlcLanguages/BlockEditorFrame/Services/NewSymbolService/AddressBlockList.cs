using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Addresses with the data type each was reserved for. Two entries are the same when the address service
    /// writes their addresses the same and their data types are the same.
    /// </summary>
    public sealed class AddressBlockList
    {
        private readonly IAddressServiceFacade m_AddressService;
        private readonly List<IAddressDescriptor> m_StartAddresses = new List<IAddressDescriptor>();
        private readonly List<IBLDataType> m_DataTypes = new List<IBLDataType>();

        public AddressBlockList(IAddressServiceFacade addressService)
        {
            m_AddressService = addressService ?? throw new ArgumentNullException(nameof(addressService));
        }

        public int Count => m_StartAddresses.Count;

        public ICollection<IAddressDescriptor> StartAddressList => m_StartAddresses;

        /// <summary>The data type of each address, in the order of <see cref="StartAddressList"/>.</summary>
        public ICollection<IBLDataType> DatatypeList => m_DataTypes;

        public void Add(IAddressDescriptor startAddress, IBLDataType dataType)
        {
            m_StartAddresses.Add(startAddress);
            m_DataTypes.Add(dataType);
        }

        /// <summary>Removes the entry for the address and data type; false when there is none.</summary>
        public bool Remove(IAddressDescriptor startAddress, IBLDataType dataType)
        {
            string address = m_AddressService.GetAddressString(startAddress);
            for (int i = 0; i < m_StartAddresses.Count; i++)
            {
                if (Equals(m_DataTypes[i], dataType) &&
                    string.Equals(m_AddressService.GetAddressString(m_StartAddresses[i]), address, StringComparison.OrdinalIgnoreCase))
                {
                    m_StartAddresses.RemoveAt(i);
                    m_DataTypes.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }
}
