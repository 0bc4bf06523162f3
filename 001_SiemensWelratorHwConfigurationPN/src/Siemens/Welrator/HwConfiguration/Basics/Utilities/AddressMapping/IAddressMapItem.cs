using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// One row of an address mapping grid: a transfer area (or other communication) of a client, by the
    /// unique slot number of the virtual submodule that stands for it.
    /// </summary>
    public interface IAddressMapItem
    {
        /// <summary>The slot number the rows of one transfer area share (e.g. its forward and reverse row).</summary>
        int UniqueSlotNumber { get; }

        CommunicationClientData CommunicationClientData { get; }

        /// <summary>Whether the row was removed from the grid (it can stand more than once in a selection).</summary>
        bool IsRemoved { get; set; }

        /// <summary>The adapter of the row's cell in the column.</summary>
        IPropertyAdapter GetPropertyAdapter(AddressMapColumnSetup.ColumnIds columnId);
    }
}
