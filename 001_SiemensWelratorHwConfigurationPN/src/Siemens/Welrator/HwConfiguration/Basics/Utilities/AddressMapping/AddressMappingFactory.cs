using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>Makes the grid of a client's address mapping, with the images of the client's dialog.</summary>
    public class AddressMappingFactory
    {
        private readonly IImageProvider m_ImageProvider;

        public AddressMappingFactory(IImageProvider imageProvider)
        {
            m_ImageProvider = imageProvider;
        }

        /// <summary>The grid of the client's address mapping of the object, with its columns and kinds of communication.</summary>
        public IAddressMapController CreateAddressMapController(IConfigBase configObject,
            IDictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup> columns,
            ClientAddressMapControllerBase client,
            IDictionary<int, CommunicationClientData> communicationTypes,
            bool isReadOnly)
        {
            return new AddressMapController(client, m_ImageProvider, columns, communicationTypes, isReadOnly);
        }
    }
}
