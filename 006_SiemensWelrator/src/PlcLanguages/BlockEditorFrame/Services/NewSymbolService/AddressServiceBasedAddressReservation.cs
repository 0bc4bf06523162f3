using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Collects the addresses the proposed new tags take (by area and data type) and, on commit, reserves the next
    /// unused ones of each area with the address service, so later proposals do not hand them out again.
    /// </summary>
    internal sealed class AddressServiceBasedAddressReservation : IAddressReservation
    {
        private readonly INewSymbolService m_NewSymbolService;
        private readonly List<KeyValuePair<AddressType, IBLDataType>> m_Requests = new List<KeyValuePair<AddressType, IBLDataType>>();

        public AddressServiceBasedAddressReservation(INewSymbolService newSymbolService)
        {
            m_NewSymbolService = newSymbolService;
        }

        public void Add(AddressType addressType, IBLDataType dataType)
        {
            if (dataType != null)
            {
                m_Requests.Add(new KeyValuePair<AddressType, IBLDataType>(addressType, dataType));
            }
        }

        public void Commit()
        {
            foreach (var requestsOfArea in m_Requests.GroupBy(request => request.Key))
            {
                List<IBLDataType> dataTypes = requestsOfArea.Select(request => request.Value).ToList();
                Queue<IAddressDescriptor> addresses = m_NewSymbolService.AddressService.GetNextUnusedAddresses(requestsOfArea.Key, dataTypes);
                foreach (IBLDataType dataType in dataTypes)
                {
                    if (addresses == null || addresses.Count == 0)
                    {
                        break;
                    }
                    IAddressDescriptor addressDescriptor = addresses.Dequeue();
                    if (m_NewSymbolService.AddressService.ReserveAddress(addressDescriptor, dataType))
                    {
                        m_NewSymbolService.ReservedAddresses.Add(addressDescriptor, dataType);
                    }
                }
            }
            m_Requests.Clear();
        }
    }
}
