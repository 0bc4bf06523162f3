using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The grid of an address mapping: its rows (the address map items of a client), the types of communication
    /// a row can have, and the tree nodes of the slots the rows stand for.
    /// </summary>
    public interface IAddressMapController
    {
        IImageProvider IImageProvider { get; }

        /// <summary>The kinds of communication a row can be of, by their communication type.</summary>
        IDictionary<int, CommunicationClientData> PossibleTypeElements { get; }

        IList<IAddressMapItem> GetItemsWithTheSameUniqueSlotNumber(int uniqueSlotNumber);

        int IndexOfIAddressMapItem(IAddressMapItem item);

        void AddIAddressMapItem(IAddressMapItem item);

        void RemoveIAddressMapItem(IAddressMapItem item);

        /// <summary>Adds a tree node per slot (per unique slot number) below the entry.</summary>
        void FillSlotNodes(ref XmlNode treeHierarchyEntry);

        void OnInitializeControl(Control control);

        /// <summary>Reads the rows from the client anew.</summary>
        void UpdateGrid();
    }
}
