/*
 * Keeps the ordered rows of an address map grid and lets a client fill them. OnInitializeControl
 * stores the grid control and calls UpdateGrid. UpdateGrid hands this object to the client's
 * FillViewDataCallback, which refills the rows through the IAddressMapData Clear and Add members.
 * FillSlotNodes turns the rows' distinct slot numbers into child XML nodes of a tree entry.
 * Dispose empties the rows and drops the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The grid of a client's address mapping: it holds the rows the client fills in, in order, and gives a
    /// tree node per slot.
    /// </summary>
    public class AddressMapController : IAddressMapController, IAddressMapData, IDisposable
    {
        private ClientAddressMapControllerBase m_Client;
        private readonly List<IAddressMapItem> m_Items = new List<IAddressMapItem>();

        public AddressMapController(ClientAddressMapControllerBase client, IImageProvider imageProvider,
            IDictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup> columns,
            IDictionary<int, CommunicationClientData> communicationTypes, bool isReadOnly)
        {
            // The client is required because UpdateGrid always calls back into it.
            m_Client = client ?? throw new ArgumentNullException(nameof(client));
            IImageProvider = imageProvider;
            // Null columns or communication types become empty dictionaries, so readers of these
            // properties never see null.
            Columns = columns ?? new Dictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup>();
            PossibleTypeElements = communicationTypes ?? new Dictionary<int, CommunicationClientData>();
            IsReadOnly = isReadOnly;
        }

        /// <summary>The columns of the grid.</summary>
        public IDictionary<AddressMapColumnSetup.ColumnIds, AddressMapColumnSetup> Columns { get; }

        /// <summary>Whether the grid can't be changed (its environment is read-only).</summary>
        public bool IsReadOnly { get; }

        public IImageProvider IImageProvider { get; }

        /// <summary>The control that shows the grid, once it was made.</summary>
        public Control GridControl { get; private set; }

        public IDictionary<int, CommunicationClientData> PossibleTypeElements { get; }

        public IReadOnlyList<IAddressMapItem> Items => m_Items;

        public IList<IAddressMapItem> GetItemsWithTheSameUniqueSlotNumber(int uniqueSlotNumber)
        {
            return m_Items.Where(item => item.UniqueSlotNumber == uniqueSlotNumber).ToList();
        }

        public int IndexOfIAddressMapItem(IAddressMapItem item) => m_Items.IndexOf(item);

        public void AddIAddressMapItem(IAddressMapItem item)
        {
            // Null and already present rows are skipped, so each row appears once, in the order it
            // was first added.
            if (item != null && !m_Items.Contains(item))
                m_Items.Add(item);
        }

        public void RemoveIAddressMapItem(IAddressMapItem item)
        {
            // IsRemoved is set only when the row really was in the list.
            if (item != null && m_Items.Remove(item))
                item.IsRemoved = true;
        }

        public void FillSlotNodes(ref XmlNode treeHierarchyEntry)
        {
            // Without an owner document no element can be created, so the entry is left unchanged.
            if (treeHierarchyEntry?.OwnerDocument == null)
                return;
            // There is one node per distinct slot, in first-seen order; rows with slots 3, 3, 5
            // give two nodes with Ids "<entry Id>_Slot3" and "<entry Id>_Slot5".
            foreach (int slot in m_Items.Select(item => item.UniqueSlotNumber).Distinct())
            {
                XmlElement node = treeHierarchyEntry.OwnerDocument.CreateElement("Node");
                node.SetAttribute("Id", treeHierarchyEntry.Attributes?["Id"]?.Value + "_Slot" + slot);
                node.SetAttribute("Slot", slot.ToString(System.Globalization.CultureInfo.InvariantCulture));
                treeHierarchyEntry.AppendChild(node);
            }
        }

        public void OnInitializeControl(Control control)
        {
            GridControl = control;
            // The rows are filled as soon as the control exists.
            UpdateGrid();
        }

        public void UpdateGrid()
        {
            m_Client.FillViewDataCallback(this);
        }

        /// <summary>
        /// Unlike RemoveIAddressMapItem, clearing does not set IsRemoved on the dropped rows.
        /// </summary>
        void IAddressMapData.Clear() => m_Items.Clear();

        void IAddressMapData.Add(IAddressMapItem item) => AddIAddressMapItem(item);

        public void Dispose()
        {
            m_Items.Clear();
            GridControl = null;
        }
    }
}
